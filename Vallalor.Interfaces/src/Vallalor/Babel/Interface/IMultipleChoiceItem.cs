namespace Vallalor.Babel.Interface
{
    public interface IMultipleChoiceItem
    {
        /// <summary>
        /// Two forms of the same text: one for single-line display, one with line breaks.
        /// </summary>
        string MultipleChoiceText { get; }

        string MultipleChoiceTextLineSeparated { get; }
    }
}
