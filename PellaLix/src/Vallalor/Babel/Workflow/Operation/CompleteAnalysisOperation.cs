/*
 * Picks a goods movement from the analysis result code, fills it with the analysed material and
 * completes the analysis through the session service. A false result throws
 * AnalysisFailedException.
 */
using Vallalor.Babel.BO;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteAnalysisOperation
    {
        private IBabelSessionService sessionService;

        public CompleteAnalysisOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(Process.Analysing analysing)
        {
            // Codes 01, 05 and 06 get the same movement, 02 also passes the downgrade product, and
            // 03 and 04 get scrap movements with different codes. Any other code leaves
            // GoodsMovement unchanged here.
            switch (analysing.AnalysisResult)
            {
                case "01":
                case "06":
                    {
                        analysing.GoodsMovement = new OutOfQualityStockMovement("321");
                        break;
                    }
                case "05":
                    {
                        analysing.GoodsMovement = new OutOfQualityStockMovement("321");
                        break;
                    }
                case "02":
                    {
                        analysing.GoodsMovement = new OutOfQualityStockMovement("309", analysing.DowngradeProduct);
                        break;
                    }
                case "03":
                    {
                        analysing.GoodsMovement = new ScrapMovement("101", "2", false);
                        break;
                    }
                case "04":
                    {
                        analysing.GoodsMovement = new ScrapMovement("553", "2", false);
                        break;
                    }
            }
            // Untracked analyses add one MassProduct per filling info, with that info's quantity
            // and batch. Otherwise every container of the analysis is added.
            if (analysing.IsUntracked)
            {
                foreach (UntrackedFillingInfo info in analysing.UntrackedInfo)
                {
                    MassProduct matTmp = new MassProduct(analysing.Product, info.Batchnumber);
                    matTmp.Quantity = info.Quantity;
                    analysing.GoodsMovement.AddUntracked(matTmp, info.Batchnumber);
                }
            }
            else
            {
                foreach (IContainer cont in analysing.AllContainer)
                {
                   analysing.GoodsMovement.Add(cont);
                }
            }

            if (!sessionService.CompleteAnalysis(analysing))
                throw new Exceptions.AnalysisFailedException();
        }
    }
}
