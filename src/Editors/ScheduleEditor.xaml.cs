/*
 * Provides the editing surface for a schedule trigger, keeping local observable lists of
 * exclusions, custom run times and selectable holiday countries in step with the ScheduleBinder
 * held in DataContext. TriggerChanged copies the binder's exclusions and custom times into the
 * lists, and TriggerChanging writes them back and derives the next launch date from the custom
 * times. TriggerValidating checks the inputs for the current schedule mode and stops at the first
 * failure. Exclusions are edited through a modal dialog, custom times through an inline panel, and
 * holiday countries directly on the binder's HolidayCountries. SetHolidayContent parses holiday
 * text and fills the country choices on the dispatcher thread.
 */
using AutoMate.Resources.Triggers.Schedule;
using AutoMate.Triggers;
using AutoMate.Triggers.Stock.Binders;
using AutoMate.Triggers.Stock.Binders.Schedule;
using AutoMate.Triggers.Stock.UI.ViewModels;
using AutoMate.Triggers.UI;
using AutoMate.Utilities.v11;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoMate.Triggers.Stock.UI.Controls.Schedule;
using AutoMate.Triggers.Stock.UI.Dialogs;

namespace AutoMate.Triggers.Stock.UI.Editors
{
    /// <summary>
    /// Interaction logic for ScheduleEditor.xaml
    /// </summary>
    [TriggerEditor(typeof(ScheduleTrigger))]
	public partial class ScheduleEditor
	{
		/// <summary>
		/// Country names parsed by SetHolidayContent, passed to each exclusion dialog; it is the
		/// same list instance that is sorted right after assignment, so readers see it sorted.
		/// </summary>
		internal List<string> HolidaysCountries { private get; set; }
		
		/// <summary>
		/// Casts DataContext on every access, so it throws if DataContext holds another type.
		/// </summary>
		private ScheduleBinder ScheduleBinder
		{
			get { return (ScheduleBinder)DataContext; }
		}

		/// <summary>
		/// Each item's Tag holds a ScheduleExclusion and its Label the text from
		/// GetExclusionDescription; changes reach the binder only when TriggerChanging runs.
		/// </summary>
		private readonly ObservableCollection<SimpleTagViewModel> Exclusions = new ObservableCollection<SimpleTagViewModel>();
		/// <summary>
		/// Each item's Tag holds a DateTimeOffset and its Label that value formatted with "F".
		/// </summary>
		private readonly ObservableCollection<SimpleTagViewModel> CustomTimes = new ObservableCollection<SimpleTagViewModel>();
		/// <summary>
		/// Source for the country combo; it only grows, and names already present are skipped.
		/// </summary>
		private readonly ObservableCollection<string> HolidaysCountry = new ObservableCollection<string>();

		/// <summary>
		/// Dialog most recently opened by btnAdd_Click or btnEdit_Click; replaced on each open.
		/// </summary>
		private PresentationWindow thePresentationWindow;

		public ScheduleEditor()
		{
			InitializeComponent();

			// When IsBPA is set, the exclusion and behavior expanders are collapsed.
			if (!InfoManager.IsBPA)
			{
				expExclude.Visibility = Visibility.Visible;
				expBehavior.Visibility = Visibility.Visible;
			}
			else
			{
				expExclude.Visibility = Visibility.Collapsed;
				expBehavior.Visibility = Visibility.Collapsed;
			}

			// ItemsSource is bound once here, so the handlers below must Clear and Add on these
			// same instances rather than replace them.
			listExclusions.ItemsSource = Exclusions;
			listCustomTimes.ItemsSource = CustomTimes;
			cmbCountry.ItemsSource = HolidaysCountry;

			TriggerChanged += ScheduleEditor_TriggerChanged;
			TriggerChanging += ScheduleEditor_TriggerChanging;
			TriggerValidating += ScheduleEditor_TriggerValidating;
		}

		/// <summary>
		/// Set false by btnCustomAdd_Click and true by btnCustomEdit_Click, so btnCustomOK_Click
		/// knows whether to update the selected entry or add a new one.
		/// </summary>
		private bool isCustomDateTimeEdit = false;

		#region BEGIN: Event Handlers

		/// <summary>
		/// Copies the editor's lists back into the binder; clearing the binder's collections first
		/// keeps repeated calls from duplicating entries.
		/// </summary>
		private void ScheduleEditor_TriggerChanging(object sender, TriggerChangingEventArgs args)
		{
			var scheduleBinder = (ScheduleBinder)args.Binder;

			scheduleBinder.Exclusions.Clear();

			foreach (var vm in Exclusions)
			{
				var schedule = (ScheduleExclusion)vm.Tag;
				scheduleBinder.Exclusions.Add(schedule);
			}

			scheduleBinder.CustomSchedules.Clear();

			// With custom times present, the general date picker is reset to the earliest time not
			// yet past; for example at 10:00 with 09:00, 11:00 and 12:00 it becomes 11:00.
			if (CustomTimes.Count > 0)
			{
				DateTime minDate = DateTime.MaxValue;

				foreach (var vm in CustomTimes)
				{
					var dateTime = (DateTimeOffset)vm.Tag;
					scheduleBinder.CustomSchedules.Add(dateTime);

                    var value = dateTime.LocalDateTime;
                    if (value < minDate && value >= DateTime.Now)
                       minDate = value;
				}

				// If every custom time is past, the picker gets DateTime.MinValue so the check
				// below leaves NextLaunchDate unchanged.
				if (minDate == DateTime.MaxValue)
					dtpDateTime.Value = DateTime.MinValue;
				else
					dtpDateTime.Value = minDate;
			}

			if (dtpDateTime.Value.Value > DateTime.MinValue)
			{
				// Converting a local or unspecified DateTime to DateTimeOffset applies the
				// machine's local offset.
				scheduleBinder.NextLaunchDate = (DateTimeOffset)dtpDateTime.Value.Value;
			}

			// EndDate is written only when the end date is switched on and the picker has a value.
			if (scheduleBinder.HasEndDate && dtpEndDateTime.Value.HasValue)
				scheduleBinder.EndDate = dtpEndDateTime.Value.Value;
		}

		/// <summary>
		/// Loads the binder into the controls; the end picker defaults to now and is overwritten
		/// only when the binder has an end date.
		/// </summary>
		private void ScheduleEditor_TriggerChanged(object sender, TriggerChangedEventArgs args)
		{
			var scheduleBinder = (ScheduleBinder)args.Binder;

            // DateTimeOffset.DateTime gives the clock time at the stored offset, unlike
            // LocalDateTime used for the end date below.
            dtpDateTime.Value = scheduleBinder.NextLaunchDate.DateTime;
            dtpEndDateTime.Value = DateTime.Now;

			if (scheduleBinder.HasEndDate)
				dtpEndDateTime.Value = scheduleBinder.EndDate.LocalDateTime;

			if (IsClassicWindowsTheme())
			{
				// Classic themes swap in the ListExclusionsViewXP GridView resource.
				listExclusions.View = (GridView)FindResource("ListExclusionsViewXP");
				listExclusions.UpdateLayout();
			}

			Exclusions.Clear();

			foreach (var schedule in scheduleBinder.Exclusions)
			{
				var vm = new SimpleTagViewModel(GetExclusionDescription(schedule), schedule);
				Exclusions.Add(vm);
			}

			CustomTimes.Clear();

			foreach (var dateTime in scheduleBinder.CustomSchedules)
			{
				var vm = new SimpleTagViewModel(dateTime.ToString("F"), dateTime);
				CustomTimes.Add(vm);
			}

			// Sorting on Tag orders the entries chronologically by DateTimeOffset; the clear stops
			// sort descriptions from stacking on repeated loads.
			listCustomTimes.Items.SortDescriptions.Clear();
			listCustomTimes.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Tag", System.ComponentModel.ListSortDirection.Ascending));

			expGeneral.IsExpanded = true;
		}

		/// <summary>
		/// Starts as invalid and returns at the first check whose ValidatePlain call yields false;
		/// only when every check passes is IsValid set to true.
		/// </summary>
		private void ScheduleEditor_TriggerValidating(object sender, TriggerValidatingEventArgs args)
		{
			args.IsValid = false;

			// The end-date check is skipped for custom-time and holiday modes.
			if (ScheduleBinder.Mode != ScheduleMode.CustomTime &&
			    ScheduleBinder.Mode != ScheduleMode.Holidays)
			{
				// With lifted nullable comparison, a missing value in either picker makes this
				// false, so no error is raised.
				if (ScheduleBinder.HasEndDate && dtpDateTime.Value > dtpEndDateTime.Value)
				{
					// Expands the end-date section so the flagged picker is visible.
					expEndDate.IsExpanded = true;
					if (!ValidatePlain(dtpEndDateTime, false, R.ErrorScheduleEndDate))
						return;
				}
			}

			if (ScheduleBinder.Mode == ScheduleMode.Weekday)
			{
				// Only boxes whose IsChecked is exactly false count as unchecked; an indeterminate
				// (null) box lets this check pass.
				if ((chbMonday.IsChecked == false) &&
					(chbTuesday.IsChecked == false) &&
					(chbWednesday.IsChecked == false) &&
					(chbThursday.IsChecked == false) &&
					(chbFriday.IsChecked == false) &&
					(chbSaturday.IsChecked == false) &&
					(chbSunday.IsChecked == false))
				{
					if (!ValidatePlain(chbMonday, false, R.TriggersScheduleGeneralValidationNoWeekDay1))
						return;
				}
			}
			else if (ScheduleBinder.Mode == ScheduleMode.Monthday)
			{
				if ((chbJanuary.IsChecked == false) &&
					(chbFebruary.IsChecked == false) &&
					(chbMarch.IsChecked == false) &&
					(chbApril.IsChecked == false) &&
					(chbMay.IsChecked == false) &&
					(chbJune.IsChecked == false) &&
					(chbJuly.IsChecked == false) &&
					(chbAugust.IsChecked == false) &&
					(chbSeptember.IsChecked == false) &&
					(chbOctober.IsChecked == false) &&
					(chbNovember.IsChecked == false) &&
					(chbDecember.IsChecked == false))
				{
					if (!ValidatePlain(chbJanuary, false, R.TriggersScheduleGeneralValidationNoMonth1))
						return;
				}
			}
			else if (ScheduleBinder.Mode == ScheduleMode.CustomTime)
			{
				// Counts the list's items, which mirror CustomTimes.
				if (listCustomTimes.Items.Count == 0)
				{
					if (!ValidatePlain(listCustomTimes, false, R.TriggersScheduleGeneralValidationNoTime1))
						return;
				}
			}
			else if (ScheduleBinder.Mode == ScheduleMode.Holidays)
			{
				if (listHolidays.Items.Count == 0)
				{
					if (!ValidatePlain(listHolidays, false, R.TriggersScheduleGeneralValidationNoHolidays1))
						return;
				}
			}

			args.IsValid = true;
		}

		#endregion

		#region BEGIN: Static Methods

		/// <summary>
		/// Vista and Windows 7 report a non-classic theme; every other OS value is treated as
		/// classic.
		/// </summary>
		private static bool IsClassicWindowsTheme()
		{
			switch (SystemInfo.GetOS())
			{
				case OS.WinVista:
				case OS.Win7:
					return false;

				default:
					return true;
			}
		}

		/// <summary>
		/// Splits text on '[' into sections, each with a header line "Name]" and one holiday per
		/// following line. For "[A]\r\nx\r\ny" the first section is empty and skipped, the second
		/// splits on each of '\r' and '\n' into "A]", "", "x", "", "y", giving key "A" with
		/// holidays x and y. A repeated name makes Dictionary.Add throw, and a header without ']'
		/// makes Substring throw.
		/// </summary>
		private static Dictionary<string, List<HolidayViewModel>> GenerateHolidayCollections(string holidayData)
		{
			var holidays = new Dictionary<string, List<HolidayViewModel>>();
			string[] sections = holidayData.Split('[');

			for (int i = 0; i < sections.Length; i++)
			{
				if (!string.IsNullOrEmpty(sections[i].Trim()))
				{
					string[] lines = sections[i].Split(Environment.NewLine.ToCharArray());
					var dates = new List<HolidayViewModel>();

					for (int j = 1; j < lines.Length; j++)
					{
						// Splitting on each newline character separately leaves empty strings
						// between \r and \n; these are skipped here.
						if (!string.IsNullOrEmpty(lines[j]))
						{
							dates.Add(new HolidayViewModel(lines[j]));
						}
					}

					holidays.Add(lines[0].Substring(0, lines[0].IndexOf(']')), dates);
				}
			}

			return holidays;
		}

		#endregion

		#region BEGIN: Interface Methods

		/// <summary>
		/// Builds the country list from holiday text and adds any new names to the combo source
		/// through a synchronous Dispatcher.Invoke, so the bound collection is changed on the UI
		/// thread even when this is called from another thread.
		/// </summary>
		public void SetHolidayContent(string holidayFileContent)
		{
			var result = GenerateHolidayCollections(holidayFileContent);
			var countries = new List<string>(result.Keys);
			HolidaysCountries = countries;

			countries.Sort();			

			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				foreach (string country in countries)
				{
					if (!HolidaysCountry.Contains(country))
						HolidaysCountry.Add(country);
				}
			}));
		}

		public void SignalError(Exception ex)
		{
			RaiseUIErrorEventHandler(ex);
		}

		#endregion

		/// <summary>
		/// Maps the schedule mode to the recurrence shown in the exclusion dialog; any mode not
		/// listed falls back to Daily.
		/// </summary>
		private static Recurrence GetRecurrence(ScheduleMode scheduleMode)
		{
			Recurrence recurrence = Recurrence.Daily;

			if (scheduleMode == ScheduleMode.Seconds)
				recurrence = Recurrence.Daily;
			else if (scheduleMode == ScheduleMode.Weekday)
				recurrence = Recurrence.EveryWeekDay;
			else if (scheduleMode == ScheduleMode.Hourly)
				recurrence = Recurrence.Hourly;
			else if (scheduleMode == ScheduleMode.Minutes)
				recurrence = Recurrence.Every;
			else if (scheduleMode == ScheduleMode.Workday)
				recurrence = Recurrence.Monthly;
			else if (scheduleMode == ScheduleMode.Monthday)
				recurrence = Recurrence.Daily;
			else if (scheduleMode == ScheduleMode.CustomTime)
				recurrence = Recurrence.DoesNotOccur;
			else if (scheduleMode == ScheduleMode.Holidays)
				recurrence = Recurrence.Holiday;

			return recurrence;
		}

		private static string GetExclusionDescription(ScheduleExclusion schedule)
		{
			var description = new StringBuilder();
			ScheduleTrigger.BuildExclusionDescription(schedule, description);
			return description.ToString();
		}

		#region BEGIN: Event Handlers

		private void btnNow_Click(object sender, RoutedEventArgs e)
		{
			dtpEndDateTime.Value = DateTime.Now;
		}

		/// <summary>
		/// Opens the exclusion dialog owned by the main window and adds the exclusion only when
		/// ShowDialog returns true; exceptions are passed to SignalError.
		/// </summary>
		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var schedule = new ScheduleExclusion();

				var content = new ExcludeDetailPanel {RecurrenceMode = GetRecurrence(ScheduleBinder.Mode), HolidaysCountries = HolidaysCountries};
                thePresentationWindow = new PresentationWindow(content, ScheduleBinder);
				thePresentationWindow.Title = R.TriggersScheduleTitle;
				thePresentationWindow.Owner = Application.Current.MainWindow;

				bool? result = thePresentationWindow.ShowDialog();
				if (result.HasValue && result.Value)
				{
					schedule = content.Exclusion;

					var vm = new SimpleTagViewModel(GetExclusionDescription(schedule), schedule);
					Exclusions.Add(vm);
				}
			}
				
			catch (Exception exc)
			{
				SignalError(exc);
			}
		}

		/// <summary>
		/// Acts only on a single selected exclusion; on confirmation the existing view model is
		/// updated in place instead of being replaced.
		/// </summary>
		private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (listExclusions.SelectedItems.Count == 0) return;

				var vm = (SimpleTagViewModel)listExclusions.SelectedItem;
				var schedule = (ScheduleExclusion)vm.Tag;

				var content = new ExcludeDetailPanel {Exclusion = schedule, RecurrenceMode = GetRecurrence(ScheduleBinder.Mode), HolidaysCountries = HolidaysCountries};

				thePresentationWindow = new PresentationWindow(content, ScheduleBinder)
				{
					Title = R.TriggersScheduleTitle,
					Owner = Application.Current.MainWindow
				};

				bool? result = thePresentationWindow.ShowDialog();
				if (result.HasValue && result.Value)
				{
					schedule = content.Exclusion;
					vm.Label = GetExclusionDescription(schedule);
					vm.Tag = schedule;
				}
			}
			catch (Exception exc)
			{
				SignalError(exc);
			}
		}

		private void btnDelete_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (listExclusions.SelectedItems.Count < 1) return;

				// Selected items are copied first because removing from Exclusions changes
				// SelectedItems while it would be enumerated.
				var deleteList = new List<SimpleTagViewModel>();
				foreach (SimpleTagViewModel vm in listExclusions.SelectedItems)
				{
					deleteList.Add(vm);
				}

				foreach (SimpleTagViewModel vm in deleteList)
				{
					Exclusions.Remove(vm);
				}
			}
			catch (Exception exc)
			{
				SignalError(exc);
			}
		}

		/// <summary>
		/// Edit needs exactly one selection; delete accepts one or more.
		/// </summary>
		private void listExclusions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				if (listExclusions.SelectedItems.Count > 1)
				{
					btnEdit.IsEnabled = false;
					btnDelete.IsEnabled = true;
				}
				else if (listExclusions.SelectedItems.Count == 1)
				{
					btnEdit.IsEnabled = true;
					btnDelete.IsEnabled = true;
				}
				else
				{
					btnEdit.IsEnabled = false;
					btnDelete.IsEnabled = false;
				}
			}
			catch (Exception exc)
			{
				SignalError(exc);
			}
		}

		private void listExclusions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Null arguments are fine because btnEdit_Click reads only the list selection.
				btnEdit_Click(null, null);
			}
			catch (Exception ex)
			{
				SignalError(ex);
			}
		}

		private void btnNowGeneral_Click(object sender, RoutedEventArgs e)
		{
			dtpDateTime.Value = DateTime.Now;
		}

		/// <summary>
		/// Shows the inline add panel preset to now and disables the list panel until OK or Cancel.
		/// </summary>
		private void btnCustomAdd_Click(object sender, RoutedEventArgs e)
		{
			dtpCustomDateTime.Value = DateTime.Now;
			pnlAddCustomTimes.Visibility = Visibility.Visible;
			customPanel.IsEnabled = false;
			isCustomDateTimeEdit = false;
		}

		private void btnCustomEdit_Click(object sender, RoutedEventArgs e)
		{
			if (listCustomTimes.SelectedItems.Count == 1)
			{
				customPanel.IsEnabled = false;
				pnlAddCustomTimes.Visibility = Visibility.Visible;

				var vm = (SimpleTagViewModel)listCustomTimes.SelectedItem;
				var dateTime = (DateTimeOffset)vm.Tag;

				dtpCustomDateTime.Value = dateTime.LocalDateTime;
				isCustomDateTimeEdit = true;
			}
		}

		private void btnCustomRemove_Click(object sender, RoutedEventArgs e)
		{
			if (listCustomTimes.SelectedItems.Count > 0)
			{
				var deleteList = new List<SimpleTagViewModel>();
				foreach (SimpleTagViewModel vm in listCustomTimes.SelectedItems)
				{
					deleteList.Add(vm);
				}

				foreach (SimpleTagViewModel vm in deleteList)
				{
					CustomTimes.Remove(vm);
				}
			}
		}

		private void btnCustomCancel_Click(object sender, RoutedEventArgs e)
		{
			pnlAddCustomTimes.Visibility = Visibility.Hidden;
			customPanel.IsEnabled = true;
		}

		/// <summary>
		/// Rejects a past time with a validation message and keeps the panel open; an empty picker
		/// falls back to the current time.
		/// </summary>
		private void btnCustomOK_Click(object sender, RoutedEventArgs e)
		{
			DateTime date;

            if (dtpCustomDateTime.Value.HasValue)
			{
                date = dtpCustomDateTime.Value.Value;
                if (date < DateTime.Now)
                {
                    ValidatePlain(dtpCustomDateTime, false, R.TriggersScheduleGeneralValidationTimePast1);
                    return;
                }
            }
            else
                date = DateTime.Now;

            var dateTime = (DateTimeOffset)date;

			// Updates the selected entry only in edit mode with exactly one selection; otherwise a
			// new entry is added.
			if (listCustomTimes.SelectedItems.Count == 1 && isCustomDateTimeEdit)
			{
				var vm = (SimpleTagViewModel)listCustomTimes.SelectedItem;
                vm.Label = dateTime.ToString("F");
                vm.Tag = dateTime;
			}
			else
			{
                var vm = new SimpleTagViewModel(dateTime.ToString("F"), dateTime);
				CustomTimes.Add(vm);
			}
			
			pnlAddCustomTimes.Visibility = Visibility.Hidden;
			customPanel.IsEnabled = true;
		}

		/// <summary>
		/// Remove needs at least one selection and Edit exactly one.
		/// </summary>
		private void listCustomTimes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (listCustomTimes.SelectedItems.Count > 0)
			{
				btnCustomRemove.IsEnabled = true;

				if (listCustomTimes.SelectedItems.Count == 1)
				{
					btnCustomEdit.IsEnabled = true;
				}
				else
				{
					btnCustomEdit.IsEnabled = false;
				} 
			}
			else
			{
				btnCustomEdit.IsEnabled = false;
				btnCustomRemove.IsEnabled = false;
			}
		}

		private void listHolidays_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (listHolidays.SelectedItems.Count > 0)
			{
				btnHolidayRemove.IsEnabled = true;
			}
			else
			{
				btnHolidayRemove.IsEnabled = false;
			}
		}

		/// <summary>
		/// Opens the inline holiday panel and preselects the first country when none is chosen.
		/// </summary>
		private void btnHolidayAdd_Click(object sender, RoutedEventArgs e)
		{
			holidaysPanel.IsEnabled = false;
			pnlAddHolidays.Visibility = Visibility.Visible;
			if (cmbCountry.Items.Count > 0 &&
				cmbCountry.SelectedIndex == -1)
			{
				cmbCountry.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Removes directly from the binder's HolidayCountries, so no write-back in TriggerChanging
		/// is needed; selections are copied first to avoid changing the collection during
		/// enumeration.
		/// </summary>
		private void btnHolidayRemove_Click(object sender, RoutedEventArgs e)
		{
			if (listHolidays.SelectedItems.Count > 0)
			{
				var deleteList = new List<string>();
				foreach (string country in listHolidays.SelectedItems)
				{
					deleteList.Add(country);
				}

				foreach (string country in deleteList)
					ScheduleBinder.HolidayCountries.Remove(country);
			}
		}

		private void btnHolidayCancel_Click(object sender, RoutedEventArgs e)
		{
			holidaysPanel.IsEnabled = true;
			pnlAddHolidays.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Adds the chosen country to the binder unless already present, then closes the panel.
		/// </summary>
		private void btnHolidayOK_Click(object sender, RoutedEventArgs e)
		{
			if (cmbCountry.SelectedItem != null)
			{
				string country = cmbCountry.SelectedItem as string;
				if (!ScheduleBinder.HolidayCountries.Contains(country))
					ScheduleBinder.HolidayCountries.Add(country);
			}

			holidaysPanel.IsEnabled = true;
			pnlAddHolidays.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Each LostFocus handler clears the validation marker that ValidatePlain set on the same
		/// control.
		/// </summary>
		private void dtpEndDateTime_LostFocus(object sender, RoutedEventArgs e)
		{
			ClearPlainValidation(dtpEndDateTime);
		}

		private void chbMonday_LostFocus(object sender, RoutedEventArgs e)
		{
			ClearPlainValidation(chbMonday);
		}

		private void chbJanuary_LostFocus(object sender, RoutedEventArgs e)
		{
			ClearPlainValidation(chbJanuary);
		}

        private void listCustomTimes_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearPlainValidation(listCustomTimes);
        }

        private void listHolidays_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearPlainValidation(listHolidays);
        }

        private void dtpCustomDateTime_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearPlainValidation(dtpCustomDateTime);
        }

        #endregion

    }
}
