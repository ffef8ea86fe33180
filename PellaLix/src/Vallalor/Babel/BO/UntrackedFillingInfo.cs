/*
 * Presents a SAP batch-filling record as read-only properties and as a multiple-choice entry whose
 * text joins fill station, batch, fill date and fill time.
 */
using Vallalor.Babel.Interface;
using SapWas;

namespace Vallalor.Babel.BO;

/// <summary>
/// Liefert Informationen über die Abfüllung eines Batches
/// </summary>
public class UntrackedFillingInfo : IMultipleChoiceItem
{
    private ZMCT_FILLUNTRACK filluntrack;

    public UntrackedFillingInfo()
    {
        // Starts from an empty record so that the getters always have a record to read from.
        filluntrack = new ZMCT_FILLUNTRACK();
    }

    public UntrackedFillingInfo(ZMCT_FILLUNTRACK filluntrack) => this.filluntrack = filluntrack;

    public ZMCT_FILLUNTRACK FillUntrack => filluntrack;

    public string InternalBatch => filluntrack.INTERNALBATCH;

    public string CompanyCode => filluntrack.COMPANYCODE;

    public string MaterialNumber => filluntrack.MATNR;

    public virtual string FillStation => filluntrack.FILLSTATION;

    public virtual decimal Quantity => filluntrack.QUANTITY;

    public string Unit => filluntrack.UNIT;

    public virtual string Batchnumber => filluntrack.BATCHNUMBER;

    public virtual string FillDate => filluntrack.FILLDATE;

    public string FillTime => filluntrack.FILLTIME;

    public virtual string FillUser => filluntrack.FILLUSER;

    public string AnalysisDate => filluntrack.ANALYSISDATE;

    public string AnalysisTime => filluntrack.ANALYSISTIME;

    public string AnalysisUser => filluntrack.ANALYSISUSER;

    public string ApprovalDate => filluntrack.APPROVALDATE;

    public string ApprovalTime => filluntrack.APPROVALTIME;

    public string ApprovalUser => filluntrack.APPROVALUSER;

    /// <summary>
    /// The text reads the virtual properties rather than the record, so a subclass override of
    /// FillStation, Batchnumber or FillDate changes the text, but FillTime is not virtual.
    /// </summary>
    public string MultipleChoiceText => FillStation + ", " + Batchnumber + ", " + FillDate + ", " + FillTime;

    /// <summary>
    /// Holds the same four values as MultipleChoiceText, one per line.
    /// </summary>
    public string MultipleChoiceTextLineSeparated => FillStation + "\n" + Batchnumber + "\n" + FillDate + "\n" + FillTime;
}
