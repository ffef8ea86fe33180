namespace Vallalor.Babel.BO;

///<summary>
///It encapsulates a single line of a text that belongs to a specified language. It is the return type of all delivery header texts
///Text itself is splitted into lines.
///Only display text is preserved, while all formatting is stripped away
///No public property is checked for nulls since it basically comes from ERP
///Values can also be set from outside the class
///</summary>
public class DeliveryHeaderTextLine
{
  // Tag definitions which we expect to work in SAP editor
  private const string formatBold = "<H>";
  /// <summary>
  /// The tags are matched literally and case-sensitively, so "&lt;h&gt;" or "&lt;u&gt;" stay in the
  /// text.
  /// </summary>
  private const string formatUnderline = "<U>";
  private const string formatClosingTag = "</>";

  private string deliveryNumber;
  private string textId;
  private string language;
  private int lineNumber;
  private string text;
  /// <summary>
  /// Holds -1 until a value is assigned through Oid.
  /// </summary>
  private long oid = -1;

  /// <summary>
  /// Initializes a new instance of the <see cref="DeliveryHeaderTextLine"/> class.
  /// </summary>
  /// <param name="deliveryNumber">Delivery Number for whicht the text is intended</param>
  /// <param name="textId">Text Id</param>
  /// <param name="language">Language</param>
  /// <param name="lineNumber">Line number</param>
  /// <param name="text">Text - every type of formatting information is stripped away</param>
  public DeliveryHeaderTextLine(string deliveryNumber, string textId, string language, int lineNumber, string text)
  {
    this.deliveryNumber = deliveryNumber;
    this.textId = textId;
    this.language = language;
    this.lineNumber = lineNumber;
    // A null text throws here because Replace is called on it. The parameterless constructor
    // leaves text null until Text is set.
    this.text = this.RemoveTextLineFormat(text);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="DeliveryHeaderTextLine"/> class.
  /// </summary>
  public DeliveryHeaderTextLine()
  {
  }

  #region public properties

  /// <summary>
  /// Gets or sets the entity framework identity field
  /// </summary>
  public long Oid { get => this.oid; set => this.oid = value; }

  /// <summary>
  /// Gets or sets the DeliveryNumber
  /// </summary>
  public string DeliveryNumber { get => this.deliveryNumber; set => this.deliveryNumber = value; }

  /// <summary>
  /// Gets or sets the textID
  /// </summary>
  public string TextId { get => this.textId; set => this.textId = value; }

  /// <summary>
  /// Gets or sets the language code
  /// </summary>
  public string Language { get => this.language; set => this.language = value; }

  /// <summary>
  /// Gets or sets the line number. Starts with 1
  /// </summary>
  public int LineNumber { get => this.lineNumber; set => this.lineNumber = value; }

  /// <summary>
  /// Gets or sets the text of the line
  /// </summary>
  public string Text
  {
    get
    {
      return this.text;
    }

    set
    {
      // Stripping on set means text assigned from outside never keeps the tags either.
      this.text = this.RemoveTextLineFormat(value);
    }
  }
  #endregion

  /// <summary>
  /// Removes all formatting bytes from the text
  /// </summary>
  /// <param name="text">Text with formatting bytes</param>
  /// <returns>Text stripped of all formatting bytes</returns>
  private string RemoveTextLineFormat(string text)
  {
    // The replacements run in sequence, so a tag formed by an earlier removal is also removed:
    // "<<H>U>x" becomes "<U>x" and then "x".
    return text.Replace(formatBold, string.Empty).Replace(formatUnderline, string.Empty).Replace(formatClosingTag, string.Empty);
  }
}
