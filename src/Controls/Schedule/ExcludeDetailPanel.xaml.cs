/*
 * Edits one schedule exclusion in a dialog panel. BindData copies a ScheduleExclusion into the
 * controls, ValidateData checks them, and UnbindData writes them back into the same object; the OK
 * handler runs the last two in that order and then closes the parent window. The item chosen in
 * cboDoNotTrigger selects the kind of exclusion, and its indexes tie the three methods together.
 * Those indexes shift when BindData removes the specific-time item for recurrence modes that
 * disable the time range. HolidaysCountries and RecurrenceMode are read by BindData, so both must
 * be set before it runs. Helpers convert dates and times to and from %DateSerial(...)% and
 * %TimeSerial(...)% text and build a label listing the chosen months.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

using AutoMate.Resources.Triggers.Schedule;

using ActiproSoftware.Windows.Controls.Editors;

using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.Stock.Binders.Schedule;
using AutoMate.Triggers.Stock.UI.Dialogs;

using IBinder = AutoMate.Triggers.IBinder;
using ScheduleBinder = AutoMate.Triggers.Stock.Binders.ScheduleBinder;

using ListSortDirection = System.ComponentModel.ListSortDirection;

namespace AutoMate.Triggers.Stock.UI.Controls.Schedule {
    /// <summary>
    /// Interaction logic for ExcludeDetailPanel.xaml
    /// </summary>
    ///
    public partial class ExcludeDetailPanel: PresentationBase {
        #region Public Properties

        /// <summary>
        /// used to hold Exclusion Details
        /// </summary>
        public ScheduleExclusion Exclusion { get; set; }

        /// <summary>
        /// Captured once, when the class is first used. Only the time of day of the pickers is ever
        /// read back, so this date only anchors time values and need not be current.
        /// </summary>
        private static readonly DateTime TimeBase = System.DateTime.Today;

        #endregion

        #region Private & Internal Properties

        /// <summary>
        /// Kept from BindData so the OK handler can hand the same binder to UnbindData.
        /// </summary>
        private ScheduleBinder ScheduleBinder { get; set; }
        /// <summary>
        /// Must be assigned before BindData, because PopulateHolidayCountries enumerates it and a
        /// foreach over null throws.
        /// </summary>
        internal List<string> HolidaysCountries { private get; set; }
        /// <summary>
        /// Read only in BindData, to decide whether the time range is usable and which combo items
        /// exist; until the setter runs it holds the enum's zero value.
        /// </summary>
        private Recurrence _RecurrenceMode;

        /// <summary>
        /// Write-only, and it takes effect only at the next BindData call, so set it first.
        /// </summary>
        public Recurrence RecurrenceMode {
            set { _RecurrenceMode = value; }
        }

        #endregion

        #region public constructor

        /// <summary>
        /// Constructor
        /// </summary>
        ///
        public ExcludeDetailPanel() {
            InitializeComponent();

            // The defaults span the whole day, 00:00:00 to 23:59:59, and UnbindData treats that
            // exact span as no time range at all.
            timeFrom.Value = TimeBase;
            timeTo.Value   = TimeBase + new TimeSpan(23, 59, 59);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Works in two passes: the exclusion mode picks the cboDoNotTrigger index and fills the
        /// matching detail controls, then the recurrence mode decides whether the time range is
        /// enabled and whether the specific-time item stays in the list, possibly moving the
        /// selection again.
        /// </summary>
        public override void BindData(IBinder binder) {
            var binding   = (ScheduleBinder)binder;
            ScheduleBinder = binding;

            // populate the holidays countries list
            PopulateHolidayCountries();

            // A missing exclusion becomes an empty one with mode None, so UnbindData and the OK
            // handler always have an object to fill.
            if (Exclusion == null)
                Exclusion = new ScheduleExclusion { Mode = ExclusionMode.None };

            if (Exclusion.Mode == ExclusionMode.SpecificDate) {
                // MinValue marks a specific-date exclusion that has no date; it is shown as index
                // 4, the specific-time item, instead of the date panel.
                if (Exclusion.SpecificDate != DateTimeOffset.MinValue) {
                    cboDoNotTrigger.SelectedIndex = 1; //pnlSpecificDay
                    dateExcludeDay.SelectedDate = Exclusion.SpecificDate.DateTime;
                } else {
                    cboDoNotTrigger.SelectedIndex = 4; //No Date Specified
                }
            } else if (Exclusion.Mode == ExclusionMode.Weekdays) {
                cboDoNotTrigger.SelectedIndex = 2; //pnlSpecificDayOfWeek

                // Setting State of All Days of Week to unchecked
                SetStateOfAllDays(false);

                // All boxes are cleared first, so only the stored weekdays end up checked; a
                // weekday listed twice just sets the same box twice.
                foreach (DayOfWeek d in Exclusion.Weekdays) {
                    if      (d == DayOfWeek.Monday)   { chkMonday.IsChecked    = true; }
                    else if (d == DayOfWeek.Tuesday)  { chkTuesday.IsChecked   = true; }
                    else if (d == DayOfWeek.Wednesday){ chkWednesday.IsChecked = true; }
                    else if (d == DayOfWeek.Thursday) { chkThursday.IsChecked  = true; }
                    else if (d == DayOfWeek.Friday)   { chkFriday.IsChecked    = true; }
                    else if (d == DayOfWeek.Saturday) { chkSaturday.IsChecked  = true; }
                    else if (d == DayOfWeek.Sunday)   { chkSunday.IsChecked    = true; }
                }
            } else if (Exclusion.Mode == ExclusionMode.Holidays) {
                cboDoNotTrigger.SelectedIndex = 5; // pnlHolidays
                // Selects by value against the names just loaded by PopulateHolidayCountries,
                // which is why that call comes at the top of BindData.
                cboCountry.SelectedItem       = Exclusion.HolidayCountry;
            } else if (Exclusion.Mode == ExclusionMode.SpecificMonthDays) {
                cboDoNotTrigger.SelectedIndex = 3; // pnlSpecificDayOfMonth

                // Clearing all twelve boxes first means months absent from the stored list stay
                // unchecked.
                SetAllMonthStates(false);

                // Month numbers 1 to 12 map to the boxes in calendar order; any other number
                // matches no branch and is ignored.
                foreach (int month in Exclusion.Months) {
                    if      (month == 1)  { chkJanuary.IsChecked   = true; }
                    else if (month == 2)  { chkFebruary.IsChecked  = true; }
                    else if (month == 3)  { chkMarch.IsChecked     = true; }
                    else if (month == 4)  { chkApril.IsChecked     = true; }
                    else if (month == 5)  { chkMay.IsChecked       = true; }
                    else if (month == 6)  { chkJune.IsChecked      = true; }
                    else if (month == 7)  { chkJuly.IsChecked      = true; }
                    else if (month == 8)  { chkAugust.IsChecked    = true; }
                    else if (month == 9)  { chkSeptember.IsChecked = true; }
                    else if (month == 10) { chkOctober.IsChecked   = true; }
                    else if (month == 11) { chkNovember.IsChecked  = true; }
                    else if (month == 12) { chkDecember.IsChecked  = true; }
                }

                // Example: with January and March stored, the label reads (Jan, Mar); all twelve
                // give the all-months text instead.
                lblSelectedMonths.Text = string.Format("({0})", GetSelectedMonthsString());

                // RecurringDay and RecurringWorkday also restore their day index into the numeric
                // editors, while the two last-day variants need no number; anything else falls
                // through to the relative-weekday controls.
                if (Exclusion.MonthlyRecurrence == MonthlyRecurrenceMode.RecurringDay) {
                    radDay.IsChecked = true;
                    numDay.Value     = Exclusion.MonthlyRecurringDayIndex;
                } else if (Exclusion.MonthlyRecurrence == MonthlyRecurrenceMode.LastDay) {
                    radLastDay.IsChecked = true;
                } else if (Exclusion.MonthlyRecurrence == MonthlyRecurrenceMode.RecurringWorkday) {
                    radWorkDay.IsChecked = true;
                    numWorkfDay.Value    = Exclusion.MonthlyRecurringWorkdayIndex;
                } else if (Exclusion.MonthlyRecurrence == MonthlyRecurrenceMode.LastWorkday) {
                    radLastWorkDay.IsChecked = true;
                } else {
                    // If monthly then relative weekday
                    radOrdinal.IsChecked = true;
                    // Preselects the first ordinal so that an occurrence value outside First to
                    // Fourth still leaves a valid choice in the combo.
                    cboOrdinal.SelectedIndex = 0;

                    if (Exclusion.MonthlyRecurrence == MonthlyRecurrenceMode.LastRelativeWeekday) {
                        // Index 4 is the last ordinal, the same index UnbindData checks to choose
                        // LastRelativeWeekday.
                        cboOrdinal.SelectedIndex = 4; // last
                    } else {
                        if      (Exclusion.MonthlyRecurringWeekdayOccurrence == MonthlyRecurringWeekdayOccurrence.First)  { cboOrdinal.SelectedIndex = 0; }
                        else if (Exclusion.MonthlyRecurringWeekdayOccurrence == MonthlyRecurringWeekdayOccurrence.Second) { cboOrdinal.SelectedIndex = 1; }
                        else if (Exclusion.MonthlyRecurringWeekdayOccurrence == MonthlyRecurringWeekdayOccurrence.Third)  { cboOrdinal.SelectedIndex = 2; }
                        else if (Exclusion.MonthlyRecurringWeekdayOccurrence == MonthlyRecurringWeekdayOccurrence.Fourth) { cboOrdinal.SelectedIndex = 3; }
                    }

                    // The weekday combo runs Monday (0) to Sunday (6), not the DayOfWeek numbering
                    // where Sunday is 0; the switch in UnbindData uses the same order.
                    if      (Exclusion.MonthlyRecurringWeekday == DayOfWeek.Monday)    { cboOrdinalDay.SelectedIndex = 0; }
                    else if (Exclusion.MonthlyRecurringWeekday == DayOfWeek.Tuesday)   { cboOrdinalDay.SelectedIndex = 1; }
                    else if (Exclusion.MonthlyRecurringWeekday == DayOfWeek.Wednesday) { cboOrdinalDay.SelectedIndex = 2; }
                    else if (Exclusion.MonthlyRecurringWeekday == DayOfWeek.Thursday)  { cboOrdinalDay.SelectedIndex = 3; }
                    else if (Exclusion.MonthlyRecurringWeekday == DayOfWeek.Friday)    { cboOrdinalDay.SelectedIndex = 4; }
                    else if (Exclusion.MonthlyRecurringWeekday == DayOfWeek.Saturday)  { cboOrdinalDay.SelectedIndex = 5; }
                    else if (Exclusion.MonthlyRecurringWeekday == DayOfWeek.Sunday)    { cboOrdinalDay.SelectedIndex = 6; }
                }
            } else {
                // None Selected (mode == None)
                cboDoNotTrigger.SelectedIndex = 0; //none
            }

            // These four modes, plus LogonSessionConnect in the check below, disable the time
            // range and drop the specific-time item from the list.
            bool intermittent = (_RecurrenceMode == Recurrence.Day
                                 || _RecurrenceMode == Recurrence.Monthly
                                 || _RecurrenceMode == Recurrence.SecondsDayRange
                                 || _RecurrenceMode == Recurrence.SecondsRange);

            if (   (intermittent == true)
                || (_RecurrenceMode == Recurrence.LogonSessionConnect)) {
                pnlTimeRange.IsEnabled = false;
                if (cboDoNotTrigger.SelectedIndex == 4) {
                    cboDoNotTrigger.SelectedIndex = 0; // "Do Not Trigger Event" is empty for 4th item "No time was specified"
                }

                // Once item 4 is gone, the holidays item moves from index 5 to 4. That is why
                // ValidateData and UnbindData read index 4 as holidays whenever the time range is
                // disabled.
                cboDoNotTrigger.Items.RemoveAt(4); // Just remove the specific time item - quickly
            } else if ((_RecurrenceMode == Recurrence.Date) ||
                       (_RecurrenceMode == Recurrence.Period) ||
                       (_RecurrenceMode == Recurrence.SpecificDate)) {
                // Re-adds the specific-time item only when the list holds fewer than four entries.
                if (cboDoNotTrigger.Items.Count < 4) { //if time not already there
                    cboDoNotTrigger.Items.Add(new ComboBoxItem { Content = R.TriggersScheduleExcludeDetailSpecificTime }); // Add time item
                }

                pnlTimeRange.IsEnabled = true;

                // Stored times are offsets added to TimeBase; without a stored time the picker
                // keeps its constructor default.
                if (Exclusion.HasStartTime) {
                    timeFrom.Value = TimeBase.Add(Exclusion.StartTime) ;
                }

                if (Exclusion.HasEndTime) {
                    timeTo.Value = TimeBase.Add(Exclusion.EndTime);
                }

                // A None exclusion that still carries a start or end time is shown as the
                // specific-time item. Example: mode None with a start of 08:00 becomes index 4,
                // while mode None with no times stays at index 0.
                if (cboDoNotTrigger.SelectedIndex == 0){ // use start/end time only
                    if (Exclusion.HasStartTime ||
                           Exclusion.HasEndTime) {
                        cboDoNotTrigger.SelectedIndex = 4; //None, but use the specific time
                    } else {
                        cboDoNotTrigger.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the controls back into Exclusion in place; the binder is only cast and not
        /// otherwise used. Run it after ValidateData passes, since the date and numeric editors are
        /// read through .Value, which throws on an empty nullable.
        /// </summary>
        public override void UnbindData(IBinder binder) {
            var binding = (ScheduleBinder)binder;
            var ex      = Exclusion;

            // Both flags start cleared, so a time range stays stored only when a branch below
            // calls SetStartAndEndTime.
            ex.HasStartTime = false;
            ex.HasEndTime   = false;

            // Only the time of day is taken; the date part of each picker is discarded.
            var startTime = timeFrom.Value.Value.TimeOfDay;
            var endTime   = timeTo.Value.Value.TimeOfDay;

            if (pnlTimeRange.IsEnabled) { //since everything is disabled when false
                // Example: 00:00:00 to 23:59:59 stores nothing, while 00:00:00 to 17:00:00 stores
                // both times.
                if (startTime != new TimeSpan(0, 0, 0) ||
                    endTime   != new TimeSpan(23, 59, 59)) {
                    SetStartAndEndTime(ex, startTime, endTime);
                }
            }

            if (cboDoNotTrigger.SelectedIndex == 1) { //pnlSpecificDay
                ex.Mode         = ExclusionMode.SpecificDate;
                // The picker's DateTime converts implicitly to a DateTimeOffset using the local
                // offset.
                ex.SpecificDate = dateExcludeDay.SelectedDate.Value;

            } else if (cboDoNotTrigger.SelectedIndex == 2) { //pnlSpecificDayOfWeek

                ex.Mode = ExclusionMode.Weekdays;
                // The list is cleared and refilled from the boxes, so stored weekdays always come
                // out in Monday-to-Sunday order.
                ex.Weekdays.Clear();
                if (chkMonday.IsChecked == true)    { ex.Weekdays.Add(DayOfWeek.Monday); }
                if (chkTuesday.IsChecked == true)   { ex.Weekdays.Add(DayOfWeek.Tuesday); }
                if (chkWednesday.IsChecked == true) { ex.Weekdays.Add(DayOfWeek.Wednesday); }
                if (chkThursday.IsChecked == true)  { ex.Weekdays.Add(DayOfWeek.Thursday); }
                if (chkFriday.IsChecked == true)    { ex.Weekdays.Add(DayOfWeek.Friday); }
                if (chkSaturday.IsChecked == true)  { ex.Weekdays.Add(DayOfWeek.Saturday); }
                if (chkSunday.IsChecked == true)    { ex.Weekdays.Add(DayOfWeek.Sunday); }
            } else if (cboDoNotTrigger.SelectedIndex == 3) { // pnlSpecificDayOfMonth
                ex.Mode = ExclusionMode.SpecificMonthDays;
                // Months are refilled the same way, always in calendar order from 1 to 12.
                ex.Months.Clear();
                // IsChecked.Value throws if a month box is in the null (indeterminate) state, so
                // these boxes are expected to stay two-state.
                if (chkJanuary.IsChecked.Value)   { ex.Months.Add(1); }
                if (chkFebruary.IsChecked.Value)  { ex.Months.Add(2); }
                if (chkMarch.IsChecked.Value)     { ex.Months.Add(3); }
                if (chkApril.IsChecked.Value)     { ex.Months.Add(4); }
                if (chkMay.IsChecked.Value)       { ex.Months.Add(5); }
                if (chkJune.IsChecked.Value)      { ex.Months.Add(6); }
                if (chkJuly.IsChecked.Value)      { ex.Months.Add(7); }
                if (chkAugust.IsChecked.Value)    { ex.Months.Add(8); }
                if (chkSeptember.IsChecked.Value) { ex.Months.Add(9); }
                if (chkOctober.IsChecked.Value)   { ex.Months.Add(10); }
                if (chkNovember.IsChecked.Value)  { ex.Months.Add(11); }
                if (chkDecember.IsChecked.Value)  { ex.Months.Add(12); }

                // Only the fields of the selected radio are written; the other monthly fields keep
                // whatever the exclusion held before.
                if (radDay.IsChecked == true) {
                    ex.MonthlyRecurrence    = MonthlyRecurrenceMode.RecurringDay;
                    ex.MonthlyRecurringDayIndex = numDay.Value.Value ;
                } else if (radLastDay.IsChecked == true) {
                    ex.MonthlyRecurrence    = MonthlyRecurrenceMode.LastDay;
                } else if (radWorkDay.IsChecked == true) {
                    ex.MonthlyRecurrence        = MonthlyRecurrenceMode.RecurringWorkday;
                    ex.MonthlyRecurringWorkdayIndex = numWorkfDay.Value.Value ;
                } else if (radLastWorkDay.IsChecked == true) {
                    ex.MonthlyRecurrence    = MonthlyRecurrenceMode.LastWorkday;
                } else if (radOrdinal.IsChecked == true) {
                    // Index 4 (last) needs no occurrence value; indexes 0 to 3 map to First
                    // through Fourth.
                    if (cboOrdinal.SelectedIndex == 4) {
                        ex.MonthlyRecurrence = MonthlyRecurrenceMode.LastRelativeWeekday;
                    } else {
                        ex.MonthlyRecurrence = MonthlyRecurrenceMode.RelativeWeekday;
                        if      (cboOrdinal.SelectedIndex == 0) { ex.MonthlyRecurringWeekdayOccurrence = MonthlyRecurringWeekdayOccurrence.First; }
                        else if (cboOrdinal.SelectedIndex == 1) { ex.MonthlyRecurringWeekdayOccurrence = MonthlyRecurringWeekdayOccurrence.Second; }
                        else if (cboOrdinal.SelectedIndex == 2) { ex.MonthlyRecurringWeekdayOccurrence = MonthlyRecurringWeekdayOccurrence.Third; }
                        else if (cboOrdinal.SelectedIndex == 3) { ex.MonthlyRecurringWeekdayOccurrence = MonthlyRecurringWeekdayOccurrence.Fourth; }
                    }

                    // An index outside 0 to 6, such as -1 when nothing is selected, matches no
                    // case and leaves MonthlyRecurringWeekday unchanged.
                    switch (cboOrdinalDay.SelectedIndex) {
                        case 0:
                            ex.MonthlyRecurringWeekday = DayOfWeek.Monday;
                            break;
                        case 1:
                            ex.MonthlyRecurringWeekday = DayOfWeek.Tuesday;
                            break;
                        case 2:
                            ex.MonthlyRecurringWeekday = DayOfWeek.Wednesday;
                            break;
                        case 3:
                            ex.MonthlyRecurringWeekday = DayOfWeek.Thursday;
                            break;
                        case 4:
                            ex.MonthlyRecurringWeekday = DayOfWeek.Friday;
                            break;
                        case 5:
                            ex.MonthlyRecurringWeekday = DayOfWeek.Saturday;
                            break;
                        case 6:
                            ex.MonthlyRecurringWeekday = DayOfWeek.Sunday;
                            break;
                    }

                }
            } else if (cboDoNotTrigger.SelectedIndex == 4) {
                // "Do Not Trigger Event"
                if (!pnlTimeRange.IsEnabled) {
                    // With the time range disabled, BindData removed the specific-time item, so
                    // index 4 is the holidays item here; the shown combo text is stored as the
                    // country.
                    ex.Mode           = ExclusionMode.Holidays;
                    ex.HolidayCountry = cboCountry.Text;
                } else {
                    // The time range alone: mode None, as BindData reads it back.
                    ex.Mode = ExclusionMode.None;
                    // Unlike the check near the top, the range is stored here even when it is the
                    // whole-day default.
                    SetStartAndEndTime(ex, startTime, endTime);
                }
            } else if (cboDoNotTrigger.SelectedIndex == 5) {
                //"Do Not Trigger Holidays:"
                ex.Mode           = ExclusionMode.Holidays;
                ex.HolidayCountry = cboCountry.Text;

                // Holidays keep a time range whenever the panel is enabled, again including the
                // whole-day default.
                if (pnlTimeRange.IsEnabled) {
                    SetStartAndEndTime(ex, startTime, endTime);
                }
            }
        }

        /// <summary>
        /// Shows an error box and returns false for the first problem found. Index 0 (no exclusion
        /// chosen) is refused by the final else, and the time order is checked only after the
        /// mode-specific checks pass.
        /// </summary>
        public override bool ValidateData() {
            if (cboDoNotTrigger.SelectedIndex == 1) { //pnlSpecificDay
                // The date panel requires a picked date; UnbindData reads SelectedDate.Value
                // without a check.
                if (!dateExcludeDay.SelectedDate.HasValue) {
                    MessageBox.Show(R.TriggersScheduleExcludeDetailValidationNoDates1,
                                    R.TriggersScheduleExcludeDetailWindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    dateExcludeDay.Focus();
                    return false;
                }
            } else if (cboDoNotTrigger.SelectedIndex == 2) { //   pnlSpecificDayOfWeek
                // Comparing with == false is false for the null state, so an indeterminate weekday
                // box counts as chosen here.
                if ((chkMonday.IsChecked == false) &&
                    (chkTuesday.IsChecked == false) &&
                    (chkWednesday.IsChecked == false) &&
                    (chkThursday.IsChecked == false) &&
                    (chkFriday.IsChecked == false) &&
                    (chkSaturday.IsChecked == false) &&
                    (chkSunday.IsChecked == false)) {
                    MessageBox.Show(R.TriggersScheduleExcludeDetailValidationNoDaysofWeek3,
                                    R.TriggersScheduleExcludeDetailWindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            } else if (cboDoNotTrigger.SelectedIndex == 3) { // pnlSpecificDayOfMonth
                if ((chkJanuary.IsChecked.Value == false) &&
                    (chkFebruary.IsChecked.Value == false) &&
                    (chkMarch.IsChecked.Value == false) &&
                    (chkApril.IsChecked.Value == false) &&
                    (chkMay.IsChecked.Value == false) &&
                    (chkJune.IsChecked.Value == false) &&
                    (chkJuly.IsChecked.Value == false) &&
                    (chkAugust.IsChecked.Value == false) &&
                    (chkSeptember.IsChecked.Value == false) &&
                    (chkOctober.IsChecked.Value == false) &&
                    (chkNovember.IsChecked.Value == false) &&
                    (chkDecember.IsChecked.Value == false)) {
                    MessageBox.Show(R.TriggersScheduleExcludeDetailValidationNoMonths2,
                                    R.TriggersScheduleExcludeDetailWindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            } else if (cboDoNotTrigger.SelectedIndex == 4 || cboDoNotTrigger.SelectedIndex == 5) {
                // The country is required for the holidays item: index 5, or index 4 while the
                // time range is disabled.
                if ((cboDoNotTrigger.SelectedIndex == 5 || !pnlTimeRange.IsEnabled) && cboCountry.SelectedIndex == -1) {
                    MessageBox.Show(R.TriggersScheduleExcludeDetailValidationNoCountry4,
                                    R.TriggersScheduleExcludeDetailWindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    cboCountry.Focus();
                    return false;
                }
            } else {
                // Reached for index 0 or when nothing is selected at all (-1).
                MessageBox.Show(R.TriggersScheduleExcludeDetailValidationNoDates1,
                                R.TriggersScheduleExcludeDetailWindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (pnlTimeRange.IsEnabled) { //since everything is disabled when false
                // Equal times pass and only a start later than the end is refused, so a range
                // crossing midnight cannot be entered.
                if (timeFrom.Value.Value.TimeOfDay > timeTo.Value.Value.TimeOfDay) {
                    MessageBox.Show(R.TriggersScheduleExcludeDetailValidationStartEndTime1,
                                    R.TriggersScheduleExcludeDetailWindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    timeFrom.Focus();
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// In expression mode, today's date goes into the text box as a %DateSerial(...)%
        /// expression and the picker is left as it was.
        /// </summary>
        private void btnToday_Click(object sender, RoutedEventArgs e) {
            //set the datepicker to today's date
            try {
                if (!chkExcludeDayExpression.IsChecked.Value)
                    dateExcludeDay.SelectedDate = DateTime.Today;
                else
                    txtExcludeDay.Text = DateToExpression(DateTime.Today);
            } catch (Exception ex) {
                RaiseUIError(ex);
            }
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e) {
            // Swaps the summary panel for the month checkboxes so the user can edit them.
            pnlSelect.Visibility = Visibility.Collapsed;
            pnlMonths.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Validation comes first so that a refused dialog stays open with Exclusion untouched;
        /// UnbindData runs only on success.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e) {
            if (!ValidateData())
                return;

            UnbindData(ScheduleBinder);
            ParentWindow.DialogResult = true;
            ParentWindow.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            // Closes without UnbindData, so Exclusion keeps whatever it held when it was bound.
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }

        private void chkExcludeDayExpression_Clicked(object sender, RoutedEventArgs e) {
            // Moves the excluded day between the picker and the expression text box each time the
            // checkbox flips.
            if (chkExcludeDayExpression.IsChecked.Value && dateExcludeDay.SelectedDate.HasValue) {
                    //convert the datepicker value to an expression
                    txtExcludeDay.Text = DateToExpression(dateExcludeDay.SelectedDate.Value);
            } else if (!chkExcludeDayExpression.IsChecked.Value && !string.IsNullOrWhiteSpace(txtExcludeDay.Text)) {
                // Leaving expression mode parses the text back; unrecognised text gives 1899-12-30.
                dateExcludeDay.SelectedDate = ExpressionToDate(txtExcludeDay.Text.Trim());
            } else {
                // With no text to parse back, or a check with no picked date, the picker is set
                // to today.
                dateExcludeDay.SelectedDate = DateTime.Today;
            }
        }

        private void chkFromExpression_Clicked(object sender, RoutedEventArgs e) {
            // Example: 09:05:07 becomes %TimeSerial(9,5,7)%; unchecking parses the text back onto
            // the fallback date, and text that does not match gives midnight.
            if (chkFromExpression.IsChecked.Value) {
                //convert the time to an expression
                txtFromExpression.Text = TimeToExpression(timeFrom.Value.Value);
            } else {
                //convert the expression back to a value
                timeFrom.Value = ExpressionToTime(txtFromExpression.Text.Trim());
            }
        }

        private void chkToExpression_Clicked(object sender, RoutedEventArgs e) {
            // Mirrors the start-time handler for the end picker, with the same parsing and
            // fallback.
            if (chkToExpression.IsChecked.Value) {
                //convert the time to an expression
                txtToExpression.Text = TimeToExpression(timeTo.Value.Value);
            } else {
                //convert the expression back to a value
                timeTo.Value = ExpressionToTime(txtToExpression.Text.Trim());
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Public despite its region; BindData calls it with false before checking the stored
        /// months.
        /// </summary>
        public void SetAllMonthStates(bool Enabled) {
            //Sets the current state of every month
            chkJanuary.IsChecked   = Enabled;
            chkFebruary.IsChecked  = Enabled;
            chkMarch.IsChecked     = Enabled;
            chkApril.IsChecked     = Enabled;
            chkMay.IsChecked       = Enabled;
            chkJune.IsChecked      = Enabled;
            chkJuly.IsChecked      = Enabled;
            chkAugust.IsChecked    = Enabled;
            chkSeptember.IsChecked = Enabled;
            chkOctober.IsChecked   = Enabled;
            chkNovember.IsChecked  = Enabled;
            chkDecember.IsChecked  = Enabled;
        }

        /// <summary>
        /// Sets both flags together, so a stored range always has a start and an end.
        /// </summary>
        private void SetStartAndEndTime(ScheduleExclusion ex, TimeSpan startTime, TimeSpan endTime) {
            ex.StartTime    = startTime;
            ex.EndTime      = endTime;
            ex.HasStartTime = true;
            ex.HasEndTime   = true;
        }

        /// <summary>
        /// BindData calls it with false before checking the stored weekdays.
        /// </summary>
        private void SetStateOfAllDays(bool SelectState) {
            //Sets the current state of every day of the week
            chkMonday.IsChecked    = SelectState;
            chkTuesday.IsChecked   = SelectState;
            chkWednesday.IsChecked = SelectState;
            chkThursday.IsChecked  = SelectState;
            chkFriday.IsChecked    = SelectState;
            chkSaturday.IsChecked  = SelectState;
            chkSunday.IsChecked    = SelectState;
        }

        private string GetSelectedMonthsString() {
            // All twelve checked collapses to the localized all-months text instead of a list.
            if (chkJanuary.IsChecked.Value && chkFebruary.IsChecked.Value && chkMarch.IsChecked.Value && chkApril.IsChecked.Value
                && chkMay.IsChecked.Value && chkJune.IsChecked.Value && chkJuly.IsChecked.Value && chkAugust.IsChecked.Value
                && chkSeptember.IsChecked.Value && chkOctober.IsChecked.Value && chkNovember.IsChecked.Value && chkDecember.IsChecked.Value) {
                    return R.TriggersScheduleAllMonths;
            }

            // A new DateTimeFormatInfo is culture-independent, so the names are the invariant
            // abbreviations (Jan, Feb and so on) whatever the user's culture.
            var dateInfo = new DateTimeFormatInfo();
            var sb       = new StringBuilder();

            if (chkJanuary.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[0] + ", ");
            }

            if (chkFebruary.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[1] + ", ");
            }

            if (chkMarch.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[2] + ", ");
            }

            if (chkApril.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[3] + ", ");
            }

            if (chkMay.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[4] + ", ");
            }

            if (chkJune.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[5] + ", ");
            }

            if (chkJuly.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[6] + ", ");
            }

            if (chkAugust.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[7] + ", ");
            }

            if (chkSeptember.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[8] + ", ");
            }

            if (chkOctober.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[9] + ", ");
            }

            if (chkNovember.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[10] + ", ");
            }

            if (chkDecember.IsChecked.Value) {
                sb.Append(dateInfo.AbbreviatedMonthNames[11] + ", ");
            }

            var retValue = sb.ToString();
            // No month checked leaves the builder empty and gives the localized none text.
            if (retValue == string.Empty) {
                retValue = R.CommonNone;
            } else {
                // Drops the trailing ", " after the last name. Example: Jan and Mar build "Jan,
                // Mar, ", which is trimmed to "Jan, Mar".
                retValue = retValue.Substring(0, retValue.Length - 2);
            }

            return retValue;
        }

        private string DateToExpression(DateTime theDate) {
            // Parts are written without zero padding. Example: month 3 and day 7 appear as ,3,7,
            // which still fits the one-or-two-digit pattern in ExpressionToDate.
            var retValue = string.Format("%DateSerial({0},{1},{2})%", theDate.Year.ToString(),
                                         theDate.Month.ToString(), theDate.Day.ToString());
            return retValue;
        }

        private DateTime ExpressionToDate(string theExpression) {
            DateTime retValue;
            // The pattern needs a four-digit year and a one- or two-digit month and day. A month
            // of 13 therefore matches but makes the DateTime constructor throw, and the catch
            // returns the fallback date.
            var       match    = Regex.IsMatch(theExpression, @"%DateSerial\([0-9]{4},[0-9]{1,2},[0-9]{1,2}\)%");

            if (match) {
                // Stripping the marker characters leaves year,month,day for the split.
                var sb = new StringBuilder(theExpression);
                sb.Replace("%", "");
                sb.Replace("DateSerial", "");
                sb.Replace("(", "");
                sb.Replace(")", "");

                var dateParts = sb.ToString().Split(',');
                var year      = int.Parse(dateParts[0]);
                var month     = int.Parse(dateParts[1]);
                var day       = int.Parse(dateParts[2]);

                try {
                    retValue = new DateTime(year, month, day);
                } catch (Exception) {
                    retValue = new DateTime(1899, 12, 30);
                }
            } else {
                //datetime created in valid date, but not a date range
                retValue = new DateTime(1899, 12, 30);
            }

            return retValue;
        }

        private string TimeToExpression(DateTime theTime) {
            // Example: 14:03:00 gives %TimeSerial(14,3,0)%, with no zero padding.
            var retValue = string.Format("%TimeSerial({0},{1},{2})%",
                                         theTime.Hour.ToString(), theTime.Minute.ToString(), theTime.Second.ToString());
            return retValue;
        }

        private DateTime ExpressionToTime(string theExpression) {
            DateTime retValue;
            // Each part allows one or two digits, so an hour of 25 passes the pattern and is only
            // refused when the DateTime is built.
            var       match    = Regex.IsMatch(theExpression, @"%TimeSerial\([0-9]{1,2},[0-9]{1,2},[0-9]{1,2}\)%");

            if (match) {
                var sb = new StringBuilder(theExpression);
                sb.Replace("%", "");
                sb.Replace("TimeSerial", "");
                sb.Replace("(", "");
                sb.Replace(")", "");

                var timeParts = sb.ToString().Split(',');
                var hour      = int.Parse(timeParts[0]);
                var minute    = int.Parse(timeParts[1]);
                var second    = int.Parse(timeParts[2]);

                try {
                    // The fixed date merely carries the time; callers keep only its time of day.
                    retValue = new DateTime(1899, 12, 30, hour, minute, second);
                } catch (Exception) {
                    retValue = new DateTime(1899, 12, 30, 0, 0, 0);
                }
            } else {
                //datetime created in valid time, but not a time range
                retValue = new DateTime(1899, 12, 30, 0, 0, 0);
            }

            return retValue;
        }

        private void PopulateHolidayCountries() {
            // Clearing first keeps repeated BindData calls from duplicating countries.
            cboCountry.Items.Clear();

            foreach (var country in HolidaysCountries) {
                cboCountry.Items.Add(country);
            }

            cboCountry.Items.SortDescriptions.Clear();
            // An empty property name sorts the strings by their own value, in ascending order.
            cboCountry.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", ListSortDirection.Ascending));
        }
        #endregion


    }
}
