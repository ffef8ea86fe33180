/*
 * Binds a LimsFillBatch and a container and passes them to LimsAddContainerOperation.Operate when
 * Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class LimsAddContainer : ICommand
    {
        private LimsAddContainerOperation operation;
        private IContainer container;
        private LimsFillBatch limsFillBatch;

        /// <summary>
        /// The parameters put the batch before the container, and Execute keeps that order; the
        /// fields are declared the other way round, which has no effect.
        /// </summary>
        public LimsAddContainer(LimsAddContainerOperation operation, LimsFillBatch limsFillBatch, IContainer container)
        {
            this.operation = operation;
            this.container = container;
            this.limsFillBatch = limsFillBatch;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(limsFillBatch, container);
        }
    }
}
