/*
 * Asks for the sorting area's booking date and accepts it only between five days before today and
 * today. An accepted date is stored in session.ActualBookingDate, a new SortingArea is built from
 * it, and the screen moves on to container scanning. Dates are kept as strings, normalized with
 * StringUtil.ConvertDate and parsed with ConvertString2DateTime for the range checks.
 */
using System;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;

namespace PellaLix.Action
{
    public class SortAreaEnterBookingDateAction : AAction
    {
        [Inject]
        public SortAreaEnterBookingDateAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        private string okButtonText;

        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        private string bookingDateLabelText;

        public string BookingDateLabelText
        {
            get => bookingDateLabelText;
            set
            {
                bookingDateLabelText = value;
                OnPropertyChanged("BookingDateLabelText");
            }
        }

        /// <summary>
        /// addedDays sets the oldest date allowed, and subtractedDays computes that same earliest
        /// date for the error message.
        /// </summary>
        private const double addedDays = 5;
        private const double subtractedDays = -5;

        private string bookingDate = string.Empty;

        public string BookingDate
        {
            get => bookingDate;
            set
            {
                // Every accepted change starts FinishInputAsync, which writes the normalized text
                // back through this setter; this equality check ends that re-entry once the
                // normalized text equals the stored value.
                if (value == bookingDate)
                {
                    return;
                }

                bookingDate = value;
                OnPropertyChanged("BookingDate");
                this.FinishInputAsync(value, this.UserInputBookingDateToDate);
            }
        }

        public override void Perform()
        {
            NavigationActionText = manager.GetString("SORTING_AREA");
            NavigationFormTitle = manager.GetString("SORTING_AREA");
            OkButtonText = manager.GetString("OK");
            BookingDateLabelText = manager.GetString("DATE") + ":";
            // Prefills the field with the last date kept in the session, or with today's date when
            // none is kept.
            if (!string.IsNullOrEmpty(session.ActualBookingDate))
            {
                BookingDate = session.ActualBookingDate;
            }
            else
            {
                BookingDate = StringUtil.ConvertDate(DateTime.Now);
            }
        }

        public async void OkClicked()
        {
            try
            {
                string newBookingDate = StringUtil.ConvertDate(BookingDate);
                DateTime newBookingDateTime = StringUtil.ConvertString2DateTime(newBookingDate);
                DateTime addedBookingDate = newBookingDateTime.AddDays(addedDays);
                // Today goes through ConvertDate and back, so it is compared in the same form as
                // the entered date.
                DateTime dayToday = StringUtil.ConvertString2DateTime(StringUtil.ConvertDate(DateTime.Now));
                // For example, if today is the 10th, the 4th fails (4+5=9 < 10) with a message
                // naming the 5th, the 5th passes, and the 11th fails the future check below.
                if (addedBookingDate < dayToday)
                {
                    string message = string.Format(manager.GetString("SORTING_AREA_WRONG_DATE"), StringUtil.ConvertDate(dayToday.AddDays(subtractedDays)));
                    await dialog.QueueDialog(IDialogService.DialogType.Error, null, message);
                    return;
                }
                if (newBookingDateTime > dayToday)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ERROR_BOOKING_DATE_IN_FUTURE"));
                    return;
                }
                this.session.ActualBookingDate = newBookingDate;
                this.session.SortingArea = new SortingArea(this.session.ActualBookingDate);
                this.Navigate("sortAreaScanContainerView");
                return;
            }
            catch (WrongDateFormatException ex)
            {
                // Raised by the conversions above; the error is logged and the user is told the
                // format is wrong.
                log.Error(this, ex.Message, ex);
                await dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("WRONG_DATE_FORMAT"));
                return;
            }
        }

        public override async Task<bool> CancelClicked()
        {
            // Keeps the entered text in the session so that Perform prefills it next time.
            session.ActualBookingDate = BookingDate;

            return await base.CancelClicked();
        }

        /// <summary>
        /// Any conversion failure is ignored and the raw text stays in place; OkClicked later
        /// reports it as a wrong format.
        /// </summary>
        private Task UserInputBookingDateToDate(string text)
        {
            try
            {
                string bookingDateStr = StringUtil.ConvertDate(text);
                this.BookingDate = bookingDateStr;
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }
    }
}
