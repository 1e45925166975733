using System;

namespace Diarium
{
	/// <summary>
	/// TaskInfo's remind schedule
	/// </summary>
	public partial class TaskInfo
	{
		/// <summary>
		/// Rebuilds needRemind and nextRemindTime from the reminder settings. A recurring task
		/// steps from its reminder time until it lies after the day of the last remind.
		/// </summary>
		private void ResetRemind()
		{
			needRemind = reminder;
			if (!reminder)
				return;

			nextRemindTime = reminderTime;
			if (reoccurrence == Reoccurrence.None)
				return;

			// Each step counts from the reminder time, so a monthly task on the 31st keeps its day
			// after a shorter month.
			for (int n = 1; nextRemindTime.Date <= lastRemindTime.Date; ++n)
			{
				switch (reoccurrence)
				{
					case Reoccurrence.Daily:
						nextRemindTime = reminderTime.AddDays(n);
						break;
					case Reoccurrence.Weekly:
						nextRemindTime = reminderTime.AddDays(7 * n);
						break;
					case Reoccurrence.Monthly:
						nextRemindTime = reminderTime.AddMonths(n);
						break;
					default:
						nextRemindTime = reminderTime.AddYears(n);
						break;
				}
			}
		}
	}
}
