namespace Vallalor.Babel.Models;

/// <summary>
/// Represents a profile validation question with its validation state.
/// </summary>
public class ProfileValidationQuestion
{
    /// <summary>
    /// Gets or sets the question text.
    /// </summary>
    public string Question { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets whether the question is checked/enabled.
    /// </summary>
    public bool IsChecked { get; set; }

    /// <summary>
    /// Gets or sets the expected answer value (default is true).
    /// </summary>
    public bool ExpectedAnswer { get; set; } = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProfileValidationQuestion"/> class.
    /// </summary>
    /// <param name="question">The question text to display.</param>
    public ProfileValidationQuestion(string question)
    {
        // The text is stored as given; IsChecked starts false and ExpectedAnswer starts true.
        Question = question;
    }
}
