namespace Vallalor.Babel.Workflow.Command;

/// <summary>
/// Definiert die Schnittstelle zum Ausführe eines Kommandos.
/// </summary>
public interface ICommand
{
    /// <summary>
    /// Takes no arguments and returns nothing, so input and outcome live in the implementing
    /// object.
    /// </summary>
    void Execute();
}
