/*
 * Holds the state of one container testing pass: whether the test passed, the next date, the
 * certificate number, and the containers to test, fetched through a workflow command at
 * construction. The caller sets Container to the one under test, and CollectContainer records it
 * if the test passed. MoveTested2TargetStorageLocation then books all collected containers into a
 * target storage location through a CompleteSorting workflow. Ids from the fetched list are also
 * tracked as processed, and the last processed row can be picked up once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Vallalor.Babel.Util;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.BO;
using PellaLix.Session;
using PellaLix.Session.Service;


namespace Vallalor.Babel.Process
{
    public class Testing
    {
        /// <summary>
        /// The fetched list, keyed by container id; SetContainerProcessed looks entries up by
        /// ContainerId.
        /// </summary>
        private Dictionary<string, TestingListViewItem> container;
        private List<IContainer> testedContainer;
        private IContainer testable;
        private string nextImpDate, certNumber;
        private bool passed;
        private bool sellToCustomer = false;
        public const char actionPassed = 'P';
        public const char actionScrap = 'S';
        private IBabelSessionService sessionService;
        private List<String> processedContainerIds = new List<string>();
        private TestingListViewItem processedItem = null;
        private bool initList = true;
        private ISession session;

        public Testing(bool passed, string nextImpDate, string certNumber, bool sellToCustomer, IBabelSessionService sessionService, ISession session)
        {
            this.nextImpDate = nextImpDate;
            // A certificate number is kept only for a passed test; a failed test stores an empty
            // string.
            this.certNumber = passed ? certNumber : string.Empty;
            this.passed = passed;
            this.sellToCustomer = sellToCustomer;
            this.sessionService = sessionService;
            this.session = session;
            // The command runs synchronously inside the constructor, so creating a Testing object
            // already queries the container list.
            GetTestingContainerList cmdlist = new GetTestingContainerList(new GetTestingContainerListOperation(sessionService));
            ((IWorkflowController)new PellaLix.Workflow.WorkflowController(cmdlist)).Process(false);
            container = cmdlist.Container;
            testedContainer = new List<IContainer>();
        }

        public string NextImpDate
        {
            get { return nextImpDate; }
        }

        public string CertNumber
        {
            get { return certNumber; }
        }

        public virtual bool Passed
        {
            get { return passed; }
        }

        public bool SellToCustomer
        {
            get { return sellToCustomer; }
        }

        public string Action
        {
            get
            {
                if (!passed)
                {
                    // Returns "S" for a failed test and "P" for a passed one, as one-character
                    // strings.
                    return Convert.ToString(actionScrap);
                }
                return Convert.ToString(actionPassed);
            }
        }

        public virtual IEnumerable<TestingListViewItem> GetContainer()
        {
            // Records that the list has been handed out at least once; InitList reports this.
            initList = false;
            return container?.Values ?? Enumerable.Empty<TestingListViewItem>();
        }
        public int ContainerCount
        {
            get { return container.Values.Count; }
        }
        public virtual IContainer Container
        {
            set { testable = value; }
            get { return testable; }
        }
        public bool CollectedCylinder
        {
            get { return testedContainer.Count > 0; }
        }

        public bool InitList
        {
            get { return initList; }
        }

        public virtual void SetContainerProcessed(IContainer c)
        {
            if (container.ContainsKey(c.ContainerId))
            {
                processedItem = container[c.ContainerId];
                // The row is remembered even for an id already counted. The id is added to
                // processedContainerIds only once, and never when it is empty.
                if (!string.IsNullOrEmpty(c.ContainerId) && !processedContainerIds.Contains(c.ContainerId))
                {
                    processedContainerIds.Add(c.ContainerId);
                }
            }
        }

        public TestingListViewItem GetProcessedItem()
        {
            // One-shot read: the item is cleared, so a second call returns null until another
            // container is processed.
            TestingListViewItem previousItem = processedItem;
            processedItem = null;
            return previousItem;
        }

        public virtual int GetQuantityProcessedItem()
        {
            return GetTestedContainerIds().Count;
        }
        public virtual List<String> GetTestedContainerIds()
        {
            // Ids of collected containers come first, then processed ids not yet present. For
            // example, collected A, B and processed B, C give A, B, C, so the count is 3.
            List<string> testedIds = testedContainer
                .Where(c => !string.IsNullOrEmpty(c.ContainerId))
                .Select(c => c.ContainerId)
                .ToList();
            foreach (string cId in processedContainerIds)
            {
                if (!testedIds.Contains(cId))
                {
                    testedIds.Add(cId);
                }
            }
            return testedIds;
        }
        public void MoveTested2TargetStorageLocation(String targetStloc)
        {
            // All collected containers go into one movement with "0002" and the target location,
            // booked in a single CompleteSorting run.
            ChangeStoreLocMovement csloc = new ChangeStoreLocMovement("0002", targetStloc);
            foreach (IContainer c in testedContainer)
            {
                csloc.Add(c);
            }
            try
            {
                ((IWorkflowController)new PellaLix.Workflow.WorkflowController(new CompleteSorting(new CompleteSortingOperation(sessionService, session), csloc, null, null))).Process(false);
            }
            catch (ContainerLockedException)
            {
                // A locked container aborts the whole booking and reaches the caller unchanged.
                throw;
            }
        }

        internal void CollectContainer()
        {
            /*
             * Only passed containers are collected; an already collected container with the same id is replaced
             */
            if (passed && testable != null)
            {
                foreach (IContainer c in testedContainer)
                {
                    if (c.ContainerId.Equals(testable.ContainerId))
                    {
                        // The break after Remove is needed because continuing to enumerate a
                        // modified List throws. The re-added container moves to the end of the
                        // list.
                        testedContainer.Remove(c);
                        break;
                    }
                }
                testedContainer.Add(testable);
                SetContainerProcessed(testable);
            }
        }

    }
}
