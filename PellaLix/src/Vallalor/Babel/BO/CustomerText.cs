/*
 * Holds the text ids and text lines fetched for one language and turns them into UI and delivery
 * text objects on demand. GetTextIds yields one combo box entry per id, pairing TEXT_ID with its
 * description. GetLines yields one DeliveryHeaderTextLine per stored line, and its overload
 * filters them by text id. Both are iterators, so nothing is built until the result is enumerated,
 * and each enumeration creates new objects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using SapWas;
using Vallalor.Babel.Util;
using System.Runtime.CompilerServices;

namespace Vallalor.Babel.BO 
{
	public class CustomerText 
	{
		//===============================================================
		//####################################
		// fields
		//####################################
		private string language;
		private ZMCT_S_TEXTID_DESCRIPTION[] ids;
		private ZMCT_S_TEXTLINE[] lines;
		
		//===============================================================
		//####################################
		//####################################
		// constructors
		//####################################
		//####################################
		public CustomerText(ZMCT_S_TEXTID_DESCRIPTION[] ids, ZMCT_S_TEXTLINE[] lines, string language)
		{
			this.language = language;
			this.ids = ids;
			this.lines = lines;
		}
		
		//===============================================================
		//####################################
		//####################################
		// properties
		//####################################
		//####################################
		public string Language
		{
		    get { return language; }
		}
		
		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		public virtual IEnumerable<ComboBoxItem> GetTextIds()
		{
			foreach(ZMCT_S_TEXTID_DESCRIPTION id in ids)
			{
				yield return new ComboBoxItem(id.TEXT_ID, id.TDTEXT);
			}
			
		}
		
		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		public virtual IEnumerable<DeliveryHeaderTextLine> GetLines(string id)
		{
			// Keeps only lines whose text id matches exactly, case included; an unknown id gives
			// an empty sequence.
			return GetLines().Where(t => t.TextId.Equals(id));
		}

		public virtual IEnumerable<DeliveryHeaderTextLine> GetLines()
		{
			foreach(ZMCT_S_TEXTLINE line in lines)
			{
				// The first constructor argument is always empty here; the other values come
				// straight from the stored line.
				yield return new DeliveryHeaderTextLine(string.Empty, line.TEXT_ID, line.LANGUAGE, line.LINE_NUMBER, line.LINE_TEXT);
			}
		}
	}
}
