/*
 * Keeps an insertion-ordered list of Info pairs, skipping an Info object already present, and
 * enumerates them in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vallalor.Babel.BO
{
    public class InfoContent : IEnumerable<Info>
    {
        public List<Info> Infos
        {
            get
            {
                return infos;
            }
        }

        public string GetInfosAsString()
        {
            // Nulls are skipped when joining. A list holding only nulls therefore yields an empty
            // string, while an empty list yields the fallback text.
            if (Infos != null && Infos.Any())
                return string.Join(
                    Environment.NewLine,
                    Infos.Where(info => info != null).Select(info => info.Label + ": " + info.Value));
            
            return "No information available.";
        }

        List<Info> infos = new List<Info>();
        public void Add(Info info)
        {
            // Info does not override Equals, so Contains compares references. Two separate Info
            // objects with the same label and value are both kept, but adding the same object
            // twice keeps one.
            if (!infos.Contains(info))
            {
                infos.Add(info);
            }
        }

        public IEnumerator<Info> GetEnumerator()
        {
            for (int i = 0; i < infos.Count; i++)
            {
                yield return (infos[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
