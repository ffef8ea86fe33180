/*
 * Declares what an object offers to undo handling: joining an undo transaction, copying, deleting
 * and applying its saved undo data, and an integer identifier.
 */
using Prism.Events;

namespace Vallalor.Babel.Persistence
{
    public interface IUndoObject
    {
        void Add2UndoTransaction();

        void CloneUndoData();

        void DeleteUndoData();

        void PerformUndo();

        int UndoIdentifier { get; }
    }
}
