using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um die Menge im Icebin zu loeschen.
    /// </summary>
    public class CompleteReduceIcebinContent : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private CompleteReduceIcebinContentOperation operation;

        /// <summary>
        /// Icebin
        /// </summary>
        private IceBin icebin;

        /// <summary>
        /// NewQuantity
        /// </summary>
        private decimal newQuantity;
	
        /// <summary>
        /// Konstruktor. Setzt Operation, Icebin und NewQuantity.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="icebin">Icebin</param>
        /// <param name="newQuantity">NewQuantity</param>
        public CompleteReduceIcebinContent(CompleteReduceIcebinContentOperation operation, IceBin icebin, decimal newQuantity)
        {
            this.operation = operation;
            this.icebin = icebin;
            // The new quantity is stored as given, and any range check belongs to the operation.
            this.newQuantity = newQuantity;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // The ice bin content is changed only when Execute runs, not when the command is
            // built.
            operation.Operate(icebin, newQuantity);
        }
    }
}
