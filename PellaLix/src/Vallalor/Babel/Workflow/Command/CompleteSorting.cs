using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um den Umbau komplett abzuschliessen.
    /// </summary>
    class CompleteSorting : ICommand
    {
        /// <summary>
        /// The goods movement that the sorting is booked on.
        /// </summary>
        private IGoodsMovement goodsMovement;
        
        /// <summary>
        /// Operation
        /// </summary>
        private CompleteSortingOperation operation;
		/// <summary>
		/// Palette
		/// </summary>
		private Pallet pallet;

        /// <summary>
        /// The cylinders that belong to the sorting result, handed to the operation together with
        /// the pallet.
        /// </summary>
        private List<Cylinder> cylinders;

		/// <summary>
		/// Konstruktor. Setzt Operation, Warenbewegung, Palette und Flaschen.
		/// </summary>
		/// <param name="operation">Operation</param>
		/// <param name="goodsMovement">Warenbewegung</param>
		/// <param name="pallet">Palette</param>
		/// <param name="cylinders">Flaschen</param>
		public CompleteSorting(CompleteSortingOperation operation, IGoodsMovement goodsMovement, Pallet pallet, List<Cylinder> cylinders)
        {
            this.goodsMovement = goodsMovement;
            this.operation = operation;
			this.pallet = pallet;
            this.cylinders = cylinders;
		}

		/// <summary>
		/// Fuehrt den Command aus.
		/// </summary>
		public void Execute()
        {
            // Movement, pallet and cylinders go to the operation together, so the sorting is
            // completed in one step.
            operation.Operate(goodsMovement, pallet, cylinders);
		}
    }
}
