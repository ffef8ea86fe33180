/*
 * Runs GetTestingContainerListOperation.Operate and keeps the dictionary it returns, which callers
 * read through Container.
 */
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Workflow.Operation;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Command
{
    public class GetTestingContainerList : ICommand
    {
        private GetTestingContainerListOperation operation;
        /// <summary>
        /// Starts empty, so reading Container before Execute gives an empty dictionary rather than
        /// null.
        /// </summary>
        private Dictionary<string, TestingListViewItem> container = new Dictionary<string, TestingListViewItem>();

        public GetTestingContainerList(GetTestingContainerListOperation operation)
        {
            this.operation = operation;
        }

        public Dictionary<string, TestingListViewItem> Container { get => container; }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // Replaces the dictionary instead of filling the existing one, so a reference fetched
            // from Container earlier still points to the old one.
            this.container = this.operation.Operate();
        }
    }
}
