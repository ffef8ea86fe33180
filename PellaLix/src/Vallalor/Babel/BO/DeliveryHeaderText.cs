using System.Text;

namespace Vallalor.Babel.BO;

/// <summary>
/// DeliveryHeaderText is an object that encapsulates all text that according to delivery header configuration is stored on delivery level
/// </summary>
public class DeliveryHeaderText
{
  /// <summary>
  /// Keyed by text id. AllLines and GetText both walk this map, so their output follows its
  /// enumeration order.
  /// </summary>
  private Dictionary<string, DeliveryHeaderTextId> textIDs = new();

  /// <summary>
  /// Initializes a new instance of the <see cref="DeliveryHeaderText"/> class.
  /// </summary>
  /// <param name="textLines">Complete list of textLines of an order head</param>
  /// <param name="deliveryNumber">Delivery number for which is the header text needed</param>
  public DeliveryHeaderText(List<DeliveryHeaderTextLine> textLines, string deliveryNumber)
  {
    // Lines for any other delivery number are dropped here, so later edits only ever see this
    // delivery's texts.
    this.BuildDictionary(textLines, deliveryNumber);
  }

  #region public methods

  /// <summary>
  /// Gets all texts lines stored in the object in order of registration (no filtering on language or textId)
  /// </summary>
  public virtual List<DeliveryHeaderTextLine> AllLines
  {
    get
    {
      var textLines = new List<DeliveryHeaderTextLine>();

      foreach (var textIdLanguageGroup in this.textIDs.Values)
      {
        textLines.AddRange(textIdLanguageGroup.AllLines);
      }

      return textLines;
    }
  }

  /// <summary>
  /// Clears any existing text lines for this id and prepares a new empty array
  /// </summary>
  /// <param name="id">id for which the lines should be reinitialized</param>
  internal void InitLinesForNewId(string id)
  {
    // Replacing the group drops the lines in every language for this id, not only in one language.
    if (!this.textIDs.ContainsKey(id))
    {
      this.textIDs.Add(id, new DeliveryHeaderTextId());
    }
    else
    {
      this.textIDs[id] = new DeliveryHeaderTextId();
    }
  }

  private void BuildDictionary(List<DeliveryHeaderTextLine> textLines, string deliveryNumber)
  {
    foreach (var textLine in textLines)
    {
      // Only add text that belongs to the requested delivery
      if (textLine.DeliveryNumber.Equals(deliveryNumber))
      {
        if (!this.textIDs.ContainsKey(textLine.TextId))
        {
          this.textIDs.Add(textLine.TextId, new DeliveryHeaderTextId());
        }

        this.textIDs[textLine.TextId].AppendTextLine(textLine);
      }
    }
  }

  /// <summary>
  /// Gets all meaningful texts in the specified language. Texts are enriched  with line break on the end
  /// </summary>
  /// <param name="language">languagae code in which the text is needed</param>
  /// <returns>Fromatted string in specified language with text on separate lines or empty string if nothing found. Every text ends with break line</returns>
  public virtual string GetText(string language)
  {
    var stringBuilder = new StringBuilder();

    foreach (var deliveryHeaderTextID in this.textIDs.Values)
    {
      // Each group's text already ends with a line break, so AppendLine adds a blank line after
      // every text. A group with no usable language adds just the line break. With no text ids the
      // result is the empty string.
      stringBuilder.AppendLine(deliveryHeaderTextID.GetText(language, true));
    }

    return stringBuilder.ToString();
  }

  /// <summary>
  /// Gets a text (multiple lines) for a given text id. The text is exact what is to be edited (does not modify the Text)
  /// </summary>
  /// <param name="id">Text id of which the text is needed</param>
  /// <param name="language">Language</param>
  /// <returns>each line of the text separated by \n. If the text is not exisging it returns empty string</returns>
  public virtual string GetTextForEdition(string id, string language)
  {
    if (string.IsNullOrEmpty(id) || !this.textIDs.ContainsKey(id))
    {
      return string.Empty;
    }

    // The key was checked above, so this match is never the default pair. Passing false turns off
    // the fallback, so a missing language gives the empty string.
    return this.textIDs.FirstOrDefault(i => i.Key.Equals(id)).Value.GetText(language, false);
  }

  /// <summary>
  /// Sets a whole text for the specified Id. If there is exisiting text connected to this Id then is deleted
  /// </summary>
  /// <param name="id">Text Id</param>
  /// <param name="language">Suggested language in which the text should be input</param>
  /// <param name="text">Text with each line separated with '\n'</param>
  public virtual void SetText(string id, string language, string text)
  {
    // Reinitialize lines
    this.textIDs[id] = new DeliveryHeaderTextId();

    // Split text and construct lines
    string[] lines = text.Split('\n');

    for (int i = 0; i < lines.Length; i++)
    {
      // Edited lines carry an empty delivery number.
      this.AppendText(id, language, lines[i], string.Empty, i + 1);
    }
  }

  /// <summary>
  /// Appends a text linne to a specified id
  /// </summary>
  /// <param name="id">text ID</param>
  /// <param name="language">language</param>
  /// <param name="text">text itself</param>
  /// <param name="deliveryNumber">Delivery number (useful for non edit scenario)</param>
  /// <param name="lineNumber">Line Number</param>
  public virtual void AppendText(string id, string language, string text, string deliveryNumber, int lineNumber)
  {
    // Don't save empty lines
    if (string.IsNullOrEmpty(text))
    {
      return;
    }

    // The indexer throws KeyNotFoundException unless the id was created by the constructor,
    // InitLinesForNewId or SetText.
    this.textIDs[id].AppendTextLine(new DeliveryHeaderTextLine(deliveryNumber, id, language, lineNumber, text));
  }
  #endregion
}
