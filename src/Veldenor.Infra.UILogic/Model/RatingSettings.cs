/*
 * Stored state for the rating reminder: when the current counting window began, how many launches
 * fell inside it, and whether reminders are still on. The values live in NotifyingObject's store
 * through GetValue and SetValue; RatingService listens for its change notifications and saves
 * after each one.
 */
using System;
using System.Linq.Expressions;
using Veldenor.Infra.DM;

namespace Veldenor.Infra.UILogic.Model
{
    public class RatingSettings : NotifyingObject
    {
        public RatingSettings()
        {
            // New settings start with reminders on; StartCountDate keeps DateTime's default value,
            // which RatingService treats as an expired window.
            IsSnoozeEnabled = true;
        }

        public DateTime StartCountDate
        {
            get { return GetValue<DateTime>(() => StartCountDate); }
            set { SetValue(() => StartCountDate, value); }
        }

        public int Count
        {
            get { return GetValue<int>(() => Count); }
            set { SetValue(() => Count, value); }
        }

        public bool IsSnoozeEnabled
        {
            get { return GetValue<bool>(() => IsSnoozeEnabled); }
            set { SetValue(() => IsSnoozeEnabled, value); }
        }

        #region Overrides of NotifyingObject

        protected override void OnInit()
        {
            InitProperty<DateTime>(() => StartCountDate);
            InitProperty<int>(() => Count);
            InitProperty<bool>(() => IsSnoozeEnabled);
        }

        #endregion

    }
}
