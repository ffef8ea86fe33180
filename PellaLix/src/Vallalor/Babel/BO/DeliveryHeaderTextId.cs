using System.Text;
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.Config;

namespace Vallalor.Babel.BO;

/// <summary>
/// DeliveryHeaderTextId is an object that encapsulates all text for a given text Id for all languages.
/// </summary>
public class DeliveryHeaderTextId
{
  /// <summary>
  /// One list per language code exactly as stored on the line, kept in append order.
  /// </summary>
  private Dictionary<string, List<DeliveryHeaderTextLine>> languageDict = new();
  private ILanguages languages;

  /// <summary>
  /// Initializes a new instance of the <see cref="DeliveryHeaderTextId"/> class.
  /// </summary>
  public DeliveryHeaderTextId()
  {
    // This resolves from the global container when the object is built, so the container must be
    // ready before any DeliveryHeaderText is built or edited.
    this.languages = DIRegistration.Container.Resolve<ILanguages>();
  }

  #region public methods

  /// <summary>
  /// Gets all lines in order of registration (no filtering on language)
  /// </summary>
  public List<DeliveryHeaderTextLine> AllLines
  {
    get
    {
      var textLines = new List<DeliveryHeaderTextLine>();
      foreach (var languageListGroup in this.languageDict.Values)
      {
        textLines.AddRange(languageListGroup);
      }

      return textLines;
    }
  }

  /// <summary>
  /// Appends a text line to the internal text list
  /// </summary>
  /// <param name="textLine">Text line to append</param>
  public void AppendTextLine(DeliveryHeaderTextLine textLine)
  {
    // Lines are grouped by their own Language value without the GetSapConnector mapping. Lookups
    // in GetText map the requested code first, so stored codes must already be in mapped form to
    // be found.
    if (!this.languageDict.ContainsKey(textLine.Language))
    {
      this.languageDict.Add(textLine.Language, new List<DeliveryHeaderTextLine>());
    }

    this.languageDict[textLine.Language].Add(textLine);
  }

  /// <summary>
  /// Gets the text in specified language. If empty text is existing in another language and canReturnOtherLanguage is true then the first text from the other languages is returned. 
  /// Call this method only if text in the desireed language does not exists.
  /// </summary>
  /// <param name="language">Language in which the text is needed. Allows also language where the one and two character codes are interchanged (corner case scandinavian languages)</param>
  /// <param name="canReturnOtherLanguage">Dictionary contins defined textIDs in languageDictions. If the requested language does not exist is there an element with empty lines
  /// for this language. This method call can be made only if the caller didn't check for empty lists already. This is usefull in display cnarios.
  /// Possible false values may occur only when edition is intended</param>
  /// <returns>Text in the desired language with text defines as given in textLine.Text. If text doesn't exist for the given language it returns empty string. Each text ends with break line</returns>
  public string GetText(string language, bool canReturnOtherLanguage)
  {
    language = this.languages.GetSapConnector(language);
    
    if (this.languageDict.ContainsKey(language))
    {
      return this.BuildText(this.languageDict[language]);
    }

    // Both operands are plain bools, so the result is the same as with &&. Because Count > 0,
    // MoveNext below always succeeds. The fallback is the first group in the map's enumeration
    // order.
    if (this.languageDict.Count > 0 & canReturnOtherLanguage)
    {
      var enumerator = this.languageDict.Values.GetEnumerator();
      if (enumerator.MoveNext())
      {
        return this.BuildText(enumerator.Current);
      }
    }

    // Reached when no group exists, or when the language is missing and the fallback is turned
    // off.
    return string.Empty;
  }
  #endregion

  /// <summary>
  /// Builds a text for given language making use of the Text property in each textLine
  /// </summary>
  /// <param name="lineList">List with text lines</param>
  /// <returns>Meaningful text with each line broke down with break line separted nd ended with break line</returns>
  private string BuildText(List<DeliveryHeaderTextLine> lineList)
  {
    var stringBuilder = new StringBuilder();

    foreach (var textLine in lineList)
    {
      // Each line is followed by Environment.NewLine: lines "A" and "B" give "A" NL "B" NL. An
      // empty list gives "".
      stringBuilder.AppendLine(textLine.Text);
    }

    return stringBuilder.ToString();
  }
}
