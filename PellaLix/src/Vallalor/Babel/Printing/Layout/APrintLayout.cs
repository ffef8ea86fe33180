/*
 * A base for print layouts that are themselves a List<IPrintItem>, each element one printed line.
 * It holds page settings that subclasses assign (linesPerPage, lineLength, linefeedsAtEnd,
 * offsets), the strBuffer in which subclasses build a line, and the culture used for localized
 * text and for choosing the country. LineFeed adds lines through the virtual AddLine, so a
 * subclass override of AddLine also governs blank lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Printing.Layout;

public abstract class APrintLayout : List<IPrintItem>, IPrintLayout
{
    #region fields

    protected string number = string.Empty;
    private CultureInfo cultureInfo;
    private FontType defaultFontType;

    protected StringBuilder strBuffer = new StringBuilder();
    protected int hOffset = 32;
    protected const string countryFrance = "FRANCE";
    protected const string countryGermany = "GERMANY";
    protected const string countryUSA = "USA";
    /// <summary>
    /// Defaults to "USA". SetCountry overwrites it only for the languages de, fr and bg; any other
    /// language keeps the current value.
    /// </summary>
    protected string country = "USA";
    public const string countryBulgaria = "BULGARIA";
    protected int signLeftHOffset = 32;
    protected int signRightHOffset = 500;

    protected int labelSize;
    protected int linesPerPage;
    protected int lineLength;
    protected int linefeedsAtEnd;

    #endregion

    #region constructors

    protected APrintLayout()
    {
    }
    #endregion

    #region IPrintLayout implementation

    public abstract void FillWithContent(IPrintableContent content);

    /// <summary>
    /// gets the current culture info value
    /// </summary>
    public virtual CultureInfo CultureInfo
    {
        get
        {
            return this.cultureInfo;
        }
        set
        {
            this.cultureInfo = value;
        }
    }

    public virtual string Number => this.number;

    /// <summary>
    /// Returns the layout itself, not a copy, so changes made through it change the layout.
    /// </summary>
    public virtual List<IPrintItem> Items => this;

    /// <summary>
    /// The number of lines on a single page
    /// </summary>
    public virtual int LinesPerPage => linesPerPage;

    public virtual int HorizontalOffset => this.hOffset;

    public virtual int LineLength => this.lineLength;

    public virtual string Country => this.country;

    protected virtual void SetCountry()
    {
        if (this.cultureInfo != null)
        {
            if (CultureInfo.TwoLetterISOLanguageName.Equals("de"))
            {
                this.country = countryGermany;
            }
            else if (CultureInfo.TwoLetterISOLanguageName.Equals("fr"))
            {
                this.country = countryFrance;
            }
            else if (CultureInfo.TwoLetterISOLanguageName.Equals("bg"))
            {
                this.country = countryBulgaria;
            }
        }
    }

    // removes the whole content
    public virtual void RemoveContent()
    {
        this.Clear();
    }

    // add a new line
    public virtual void AddLine(IPrintItem item)
    {
        base.Add(item);
    }

    public virtual void InsertLine(int index, IPrintItem item)
    {
        base.Insert(index, item);
    }

    /// <summary>
    /// Calls List.Add directly, bypassing the virtual AddLine and any override's filtering.
    /// </summary>
    public virtual void AddText(string text)
    {
        base.Add(new PrintItem(text));
    }

    protected virtual void LineFeed()
    {
        this.AddLine(new PrintItem(StringUtil.FillLeadingBlanks(string.Empty, LineLength), DefaultFontSize));
    }

    /// <summary>
    /// Linear scan that returns null for an index out of range, including a negative one; the
    /// foreach casts each element to PrintItem.
    /// </summary>
    public virtual IPrintItem GetItem(int index)
    {
        int count = 0;
        foreach (PrintItem item in this)
        {
            if (count == index)
            {
                return item;
            }
            count++;
        }
        return null;
    }

    public virtual FontType DefaultFontSize
    {
        get
        {
            return this.defaultFontType;
        }
        set
        {
            this.defaultFontType = value;
        }
    }
    #endregion
}
