/*
 * Validates a single cylinder, recording each problem in the keyed Errors collection. It flags a
 * cylinder that belongs to a bundle, an expired test date, an expired best-before date and a
 * shelf-life underrun, then runs the mandatory-field checks. For ContainerServices it also
 * normalises ManufDate and NextImpDate through StringUtil.ConvertDate, writes them back onto the
 * cylinder, and rejects a manufacture date in the future. CheckMandatoryFields changes shared
 * state: it looks up another cylinder with the same manufacturer data and stores the result on the
 * session, and it clears a manufacturer cylinder number that starts with the temporary prefix.
 * BundleValidator and PalletValidator call this validator once for each child cylinder.
 */
using System;

using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;

namespace Vallalor.Babel.Validating.Validators
{
    public class CylinderValidator : AValidator
    {
        /// <summary>
        /// Manufacturer cylinder numbers starting with this prefix are cleared in
        /// CheckMandatoryFields and then count as missing.
        /// </summary>
        private const String tempManufCylNumberPrefix = "TEMP_";

        public CylinderValidator(IBabelResourceManager manager, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService) : base(manager, session, sessionService)
        {
        }

        public override void Validate(Transactions code)
        {
            Cylinder cylinder = Container as Cylinder;

            ClearErrors();

            // Unlike the other validators, a container that is not a Cylinder fails at once with a
            // ValidatorException instead of a later null dereference.
            if (cylinder == null)
            {
                throw new ValidatorException(manager.GetString("ERROR_UNEXPECTED"));
            }

            // A cylinder that belongs to a bundle is flagged here; BundleValidator removes this
            // error again when it validates its own children.
            if (cylinder.Bundle != null)
            {
                this.Errors.Add(ValidatingError.BundledCylinderScanned, manager.GetString("ERROR_BUNDLED_CYLINDER_SCANNED"));
            }

            if (cylinder.CheckResult.Retest <= 0)
            {
                this.Errors.Add(ValidatingError.ExpiredTestDate, String.Format(manager.GetString("ERROR_TEST_DATE_EXPIRED"), cylinder.NextImpDate));
            }
            if (!cylinder.CheckResult.BestBeforeExpiredFlag.Equals(String.Empty))
            {
                this.Errors.Add(ValidatingError.ExpiredBestBeforeDate, manager.GetString("ERROR_BESTBEFORE_DATE_EXPIRED"));
            }
            // Shelf-life underrun is checked only if best-before has not expired. For example, an
            // underrun date of yesterday adds UnderRunMinRemainingShelfLife, formatted with
            // ConvertDate.
            if (!this.Errors.Contains(ValidatingError.ExpiredBestBeforeDate))
            {
                DateTime dateFromSap = cylinder.MinShelfLifeUnderRunDate;
                if (dateFromSap <= DateTime.Now)
                {
                    this.Errors.Add(ValidatingError.UnderRunMinRemainingShelfLife, String.Format(manager.GetString("ERROR_MIN_SHELF_LIFE_UNDERRUN"), StringUtil.ConvertDate(dateFromSap)));
                }
            }

            // Mandatory checks run before the dates are normalised below, so they see ManufDate
            // and NextImpDate as they arrived.
            CheckMandatoryFields(code);

            if (code == Transactions.ContainerServices)
            {
                // The manufacture date is parsed when it is configured as mandatory or when it
                // holds any value.
                if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.ManufDate) || !cylinder.ManufDate.Equals(String.Empty))
                {
                    try
                    {
                        // The converted form replaces the cylinder's ManufDate, and StringUtil
                        // then splits it into year, month and day strings.
                        cylinder.ManufDate = StringUtil.ConvertDate(cylinder.ManufDate);
                        String year = StringUtil.GetYearFromSapWasDate(cylinder.ManufDate);
                        String month = StringUtil.GetMonthFromSapWasDate(cylinder.ManufDate);
                        String day = StringUtil.GetDayFromSapWasDate(cylinder.ManufDate);

                        // If int.Parse or the DateTime constructor rejects any part, control goes
                        // to the catch below rather than out of Validate.
                        DateTime dateTime = new DateTime(int.Parse(year), int.Parse(month), int.Parse(day));

                        // The parsed date has no time part, so today's date passes and only a
                        // later date fails; a manufacture date of tomorrow adds ERROR_MANUFDATE.
                        if (dateTime > DateTime.Now)
                        {
                            AddClientIncompleteClientDataError();
                            AddWrongDateTimeFormatError(manager.GetString("ERROR_MANUFDATE"));
                        }

                    }
                    catch 
                    {
                        // Any conversion or parse failure is reported as an invalid date, with the
                        // raw ManufDate appended, and also marks the client data as incomplete.
                        AddClientIncompleteClientDataError();
                        AddWrongDateTimeFormatError(manager.GetString("INVAL_BOOKING_DATE") + ": " + cylinder.ManufDate);
                    }
                }

                // NextImpDate is converted only when present; an empty value has already been
                // reported by CheckMandatoryFields.
                try
                {
                    if (cylinder.NextImpDate != null && !cylinder.NextImpDate.Equals(String.Empty))
                    {
                        cylinder.NextImpDate = StringUtil.ConvertDate(cylinder.NextImpDate);
                    }
                }
                catch
                {
                    AddClientIncompleteClientDataError();
                    AddWrongDateTimeFormatError(manager.GetString("INVAL_BOOKING_DATE") + ": " + cylinder.NextImpDate);
                }
            }

            // Base validation runs last, after every cylinder-specific error has been added.
            base.Validate(code);
        }

        public override void CheckMandatoryFields(Transactions code)
        {
            Cylinder cylinder = Container as Cylinder;

            //Check if the cylinder has already manufacturer data, if not check if the manufacturer data already exists in another cylinder
            if (cylinder.ContainerId.Equals(String.Empty) || cylinder.CheckResult.TempContFlag.Equals("M"))
            {
                // The duplicate lookup needs a manufacturer id, so it is skipped when the id is
                // empty.
                if (!cylinder.ManufacturerId.Equals(String.Empty))
                {
                    // If the conversion or the lookup throws, the empty catch swallows it, no
                    // duplicate error is added and the field checks continue.
                    try
                    {                        
                        // A converted copy is used only for the lookup; the cylinder's own
                        // ManufDate is not changed here.
                        String manufDate = StringUtil.ConvertDate(cylinder.ManufDate);

                        // The lookup result is stored on the session and replaced on every lookup,
                        // including with null when nothing matches.
                        session.ExistingManufDataCylinder = sessionService.GetCylinderByManufacturerData(cylinder.ManufacturerId, cylinder.ManufCylNr, manufDate);
                        // A match that equals the cylinder being validated is not a conflict.
                        if (session.ExistingManufDataCylinder != null && !session.ExistingManufDataCylinder.Equals(cylinder))
                        {
                            // The message names both barcodes and appends the formatted details of
                            // the other cylinder.
                            this.Errors.Add(ValidatingError.ExistingManufDataCylinder, String.Format(manager.GetString("DIALOG_EXISTING_MANUF_DATA_CYLINDER"), cylinder.Barcode, session.ExistingManufDataCylinder.Barcode) + StringUtil.FormatCylinderInfo(session.ExistingManufDataCylinder));
                        }
                    }
                    catch { }
                }
            }

            // check for manufacturer-id
            if (cylinder.ManufacturerId.Equals(String.Empty))
            {
                // The manufacturer id is always required, independent of the MDM mandatory
                // settings.
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingManufId, manager.GetString("ERROR_EMPTY_MANUF_ID"));
            }

            // For numeric fields such as tare, a value of zero or below counts as missing.
            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.ActualTare) && cylinder.ActualTare <= 0)
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingActualtare, manager.GetString("ERROR_EMPTY_ACTUALTARE"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.CertifNumber) && cylinder.CertifNumber.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingCertifnumber, manager.GetString("ERROR_EMPTY_CERTIFNUMBER"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.CompleteTare) && cylinder.CompleteTare <= 0)
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingCompletetare, manager.GetString("ERROR_EMPTY_COMPLETETARE"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.ManufBatch) && cylinder.ManufBatch.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingManufbatch, manager.GetString("ERROR_EMPTY_MANUFBATCH"));
            }

            // The prefix test is case-sensitive. A value like TEMP_123 becomes empty here, so the
            // mandatory check below then reports MissingManufcylnumber if that field is configured
            // as mandatory.
            if (cylinder.ManufCylNr.StartsWith(tempManufCylNumberPrefix))
            {
                cylinder.ManufCylNr = String.Empty;
            }
            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.ManufCylNumber) && cylinder.ManufCylNr.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingManufcylnumber, manager.GetString("ERROR_EMPTY_MANUFCYLNUMBER"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.ManufDate) && cylinder.ManufDate.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingManufdate, manager.GetString("ERROR_EMPTY_MANUFDATE"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.TestPressure) && cylinder.TestPressure <= 0)
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingTestPressure, manager.GetString("ERROR_EMPTY_TESTPRESSURE"));
            }

            // The valve serial number is demanded only when the full product exists and is
            // batch-managed.
            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.Valvesernumber) && cylinder.FullProduct != null && cylinder.FullProduct.IsBatchManaged && cylinder.ValveSerNumber.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingValvesernumber, manager.GetString("ERROR_EMPTY_VALVESERNUMBER"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.WaterCapa) && cylinder.WaterCapa <= 0)
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingWatercapa, manager.GetString("ERROR_EMPTY_WATERCAPA"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.Weight) && cylinder.Weight <= 0)
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingWeight, manager.GetString("ERROR_EMPTY_WEIGHT"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.WorkingPressure) && cylinder.WorkingPressure <= 0)
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingWorkingpressure, manager.GetString("ERROR_EMPTY_WORKINGPRESSURE"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.TextOnCyl) && cylinder.TextOnCyl.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingTextoncyl, manager.GetString("ERROR_EMPTY_TEXTONCYL"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.PorousMass) && cylinder.PorousMassa.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingPorousMass, manager.GetString("ERROR_EMPTY_POROUS_MASS"));
            }

            // NextImpDate is required for every cylinder, whatever the configuration.
            if (cylinder.NextImpDate == null || cylinder.NextImpDate.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingNextImpdate, manager.GetString("ERROR_EMPTY_NEXTIMPDATE"));
            }

            base.CheckMandatoryFields(code);

        }
        /// <summary>
        /// The Contains guard keeps one IncompleteClientData entry however many fields fail.
        /// </summary>
        public void AddClientIncompleteClientDataError()
        {
            if (!this.Errors.Contains(ValidatingError.IncompleteClientData))
            {
                this.Errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
            }
        }
    }
}
