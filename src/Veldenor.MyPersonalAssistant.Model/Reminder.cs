/*
 * Abstract base for all reminders, mapped to one LINQ to SQL table in which the ReminderType
 * column picks the subclass: 1 is regular and the default, 2 is call and 3 is birthday. Id,
 * Scheduled, IsActive and IsAutomatic live in the Entity property store and are registered in
 * OnInit, which subclasses extend after calling base. Title and ReminderType are plain properties
 * outside that store.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using Veldenor.Infra.DM;
using Veldenor.Infra.Reminders.Model;

#endregion

namespace Veldenor.MyPersonalAssistant.Model
{
    [Table]
    [InheritanceMapping(Code = 1, Type = typeof (RegularReminder), IsDefault = true)]
    [InheritanceMapping(Code = 2, Type = typeof (CallReminder))]
    [InheritanceMapping(Code = 3, Type = typeof (BirthdayReminder))]
    [DataContract]
    public abstract class Reminder : Entity, IReminder
    {
        protected Reminder(string title)
        {
            Title = title;
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return GetValue(() => Id); }
            set { SetValue(() => Id, value); }
        }

        /// <summary>
        /// Set only by the subclass constructor, and it has no Column, so it is not persisted.
        /// </summary>
        public string Title { get; private set; }

        [Column(IsDiscriminator = true)]
        public int ReminderType { get; set; }

        [Column]
        public DateTime Scheduled
        {
            get { return GetValue(() => Scheduled); }
            set { SetValue(() => Scheduled, value, ValidateScheduled); }
        }

        /// <summary>
        /// Fixed at None and unmapped, so reminders here never carry recurrence.
        /// </summary>
        public RecurrenceType RecurrenceType
        {
            get { return RecurrenceType.None; }
        }

        [Column]
        public bool IsActive
        {
            get { return GetValue(() => IsActive); }
            set { SetValue(() => IsActive, value); }
        }

        [Column]
        public bool? IsAutomatic
        {
            get { return GetValue(() => IsAutomatic); }
            set { SetValue(() => IsAutomatic, value); }
        }

        public abstract string DisplayValue { get; }

        protected override void OnInit()
        {
            base.OnInit();

            InitProperty(() => Id);
            InitProperty(() => Scheduled);
            InitProperty(() => IsActive);
            InitProperty(() => IsAutomatic);
        }

        /// <summary>
        /// Accepts only times strictly after local DateTime.Now. With now at 10:00, 10:01 returns
        /// null, while 10:00 or 09:59 yields one message.
        /// </summary>
        private static IList<string> ValidateScheduled(DateTime scheduled)
        {
            if (scheduled > DateTime.Now)
            {
                return null;
            }

            var results = new List<string>();
            results.Add("Schedule for the reminder occures in the past");
            return results;
        }
    }
}
