/*
 * Adds a scanned cylinder to a bundle after checking that it fits. CylinderIsForBundle shows a
 * dialog and rejects the cylinder if it is bundled elsewhere, stands on a pallet, has a different
 * empty product from the bundle's first cylinder, or is already in the bundle. For an existing
 * cylinder it asks whether to place the cylinder again, and it swaps the entry inside the yes
 * callback. AutoUpdateCylinder copies the bundle's company code, plant, storage location and stock
 * type onto the cylinder when a user parameter is active, and saves the cylinder to the backend.
 * Operate blocks until the async run finishes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using PellaLix.Session.Service;
using Vallalor.Babel.Interface;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Operation;

//--------------------------------------------------------------------
public class MdmArrangeBundleOkOperation
{
    //-------------------------------------------------------
    private IBabelResourceManager manager;
    private IDialogService dialog;
    private ISession session;
    private IBabelSessionService sessionService;
    private ILoggingService log;

    //----------------------------------------------------------------
    public MdmArrangeBundleOkOperation(
      IBabelResourceManager manager,
      IDialogService dialog,
      ISession session,
      IBabelSessionService sessionService,
      ILoggingService log
    )
    {
        this.manager = manager;
        this.dialog = dialog;
        this.session = session;
        this.sessionService = sessionService;
        this.log = log;
    }

    //-----------------------------------------------------------------------
    public void Operate(Cylinder cylinder, Bundle bundle)
    {
        try
        {
            // Blocks until RunAcync finishes, including the dialogs it awaits, and then rethrows
            // any exception to the caller.
            RunAcync(cylinder, bundle).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    public async Task RunAcync(Cylinder cylinder, Bundle bundle)
    {
        // The backend update runs only after the checks pass, and the cylinder is linked only if
        // that update also succeeds; the link is set on both the bundle and the cylinder.
        if (await CylinderIsForBundle(cylinder, bundle) && AutoUpdateCylinder(cylinder, bundle))
        {
            bundle.Cylinder.Add(cylinder);
            cylinder.Bundle = bundle;
        }
    }

    //---------------------------------------------------
    protected async Task<bool> CylinderIsForBundle(Cylinder cylinder, Bundle bundle)
    {
        // A cylinder that already belongs to this same bundle (same barcode) passes this check and
        // is handled by the duplicate loop below.
        if (cylinder.Bundle != null && cylinder.Bundle.Barcode != bundle.Barcode)
        {
            //Cylinder /1 ist schon in Bündel /2 abgestellt.
            await this.dialog.QueueDialog(
                IDialogService.DialogType.ERROR,
                null,
                string.Format(this.manager.GetString("ERROR_CYLINDER_ALREADY_BUNDLED"), cylinder.Barcode, cylinder.Bundle.Barcode)
            );
            return false;
        }
        if (cylinder.Pallet != null)
        {
            //Cylinder /1 ist schon auf Palette /2 abgestellt.
            await dialog.QueueDialog(
                IDialogService.DialogType.ERROR,
                null,
                string.Format(manager.GetString("ERROR_CYLINDER_ALREADY_PALLETISED"), cylinder.Barcode, cylinder.Pallet.Barcode)
            );
            return false;
        }

        // An empty bundle accepts any product. Otherwise the first cylinder's empty product number
        // decides: a bundle that starts with product A refuses a cylinder with product B.
        if (bundle.Cylinder.Count > 0)
        {
            if (!bundle.Cylinder[0].EmptyProduct.ProductNumber.Equals(cylinder.EmptyProduct.ProductNumber))
            {
                // Dieser Zylinderinhalt (/1) ist nicht für dieses Zylinderbündel (/2) zugelassen.
                await dialog.QueueDialog(
                    IDialogService.DialogType.NOTE,
                    null,
                    string.Format(manager.GetString("WRONG_CYLINDERTYPE_FOR_BUNDLE"), cylinder.EmptyProduct.ProductNumber, bundle.Cylinder[0].EmptyProduct.ProductNumber)
                );
                // Of the rejection paths in this method, only this product mismatch unlocks the
                // scanned cylinder.
                sessionService.UnlockContainer(cylinder);
                return false;
            }
            foreach (Cylinder cyl in bundle.Cylinder)
            {
                // Matching is by barcode, so the scanned object can be a different instance from
                // the list entry it replaces.
                if (cylinder.Barcode.Equals(cyl.Barcode))
                {
                    //Dieser Zylinder ist in diesem Bündel bereits vorhanden. Nochmals daran abstellen?
                    await dialog.QueueDialog(
                        IDialogService.DialogType.QUESTION,
                        IDialogService.DialogButtons.YESNO,
                        null,
                        manager.GetString("BARCODE_ALREADY_SCANNED"),
                        new Func<Task>[] {
                                    async () =>
                                    {
                                        // On the first button the old entry is unlocked and
                                        // replaced by the scanned instance, but only if the
                                        // optional location update succeeds.
                                        if (AutoUpdateCylinder(cylinder, bundle))
                                        {
                                            sessionService.UnlockContainer(cyl);
                                            bundle.Cylinder.Remove(cyl);
                                            bundle.Cylinder.Add(cylinder);
                                            cylinder.Bundle = bundle;
                                        }
                                        await Task.CompletedTask;
                                    },
                                    async () =>
                                    {
                                        //empty action
                                        await Task.CompletedTask;
                                    }
                        }
                    );

                    // Returns false whatever the answer, so RunAcync adds nothing; any replacement
                    // has already happened in the callback.
                    return false;
                }
            }
        }
        return true;
    }

    private bool AutoUpdateCylinder(Cylinder cylinder, Bundle bundle)
    {
        // When the parameter is off, or when all four fields already match, no backend call is
        // made and the result is true.
        if (session.User.ParameterActive("UPDATE_CYL_ON_BUNDLE_MAINT"))
        {
            if (!cylinder.CompanyCode.Equals(bundle.CompanyCode)
             || !cylinder.Plant.Equals(bundle.Plant)
             || !cylinder.StorageLoc.Equals(bundle.StorageLoc)
             || !cylinder.StockType.Equals(bundle.StockType)
            )
            {
                cylinder.CompanyCode = bundle.CompanyCode;
                cylinder.Plant = bundle.Plant;
                cylinder.StorageLoc = bundle.StorageLoc;
                cylinder.StockType = bundle.StockType;
                // The four fields are changed locally before the call and stay changed even when
                // UpdateContainer returns false.
                if (!sessionService.UpdateContainer(cylinder))
                {
                    return false;
                }
            }
        }

        return true;
    }
}
