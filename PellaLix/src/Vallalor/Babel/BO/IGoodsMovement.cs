/*
 * Extends IDeliverable with adding containers and untracked quantities with a batch number,
 * per-item checks that return error enums, posting date, header text and Clear.
 */
namespace Vallalor.Babel.BO
{
    public interface IGoodsMovement: IDeliverable
    {
        public void Add(IContainer container);
        public void AddUntracked(IUntracked untracked, string batchnumber);
        public GMAllowsUntrackedError AllowsUntracked(IUntracked untracked);
        public GmAllowsError AllowsContainer(IContainer container);
        public string PostingDate { get; set; }
        public string HeaderText { get; set; }
        public bool HasCylinders2Palletise { get;  }

        public void Clear();
    }
}
