// Stand-in for the phone's scheduler: reminders and periodic tasks registered by the app, kept in
// the app's folder, with the phone's refusals (a duplicate name; a periodic task when the app's
// manifest names no background agent).
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsPhone.Host;

namespace Microsoft.Phone.Scheduler
{
    public enum RecurrenceInterval
    {
        None,
        Daily,
        Weekly,
        Monthly,
        EndOfMonth,
        Yearly
    }

    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name)
        {
            Name = name;
            BeginTime = DateTime.Now;
            // With this default a periodic task never expires in this stub; the phone expires a
            // periodic task two weeks after it is scheduled unless the app schedules it again.
            ExpirationTime = DateTime.MaxValue;
        }

        public string Name { get; private set; }

        public DateTime BeginTime { get; set; }

        public DateTime ExpirationTime { get; set; }

        /// <summary>
        /// Whether the action will still run: not expired and, for a one-off notification, its
        /// begin time not yet passed.
        /// </summary>
        public virtual bool IsScheduled
        {
            get { return DateTime.Now < ExpirationTime; }
        }
    }

    public abstract class ScheduledNotification : ScheduledAction
    {
        protected ScheduledNotification(string name)
            : base(name)
        {
        }

        public string Title { get; set; }

        public string Content { get; set; }

        public RecurrenceInterval RecurrenceType { get; set; }

        public override bool IsScheduled
        {
            get { return base.IsScheduled && (RecurrenceType != RecurrenceInterval.None || BeginTime > DateTime.Now); }
        }
    }

    public sealed class Reminder : ScheduledNotification
    {
        public Reminder(string name)
            : base(name)
        {
        }

        public Uri NavigationUri { get; set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name)
            : base(name)
        {
        }

        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name)
            : base(name)
        {
        }
    }

    public static class ScheduledActionService
    {
        private class ActionRecord
        {
            public string Name { get; set; }
            public string Kind { get; set; }
            public DateTime BeginTime { get; set; }
            public DateTime ExpirationTime { get; set; }
            public string Title { get; set; }
            public string Content { get; set; }
            public RecurrenceInterval RecurrenceType { get; set; }
            public string NavigationUri { get; set; }
            public string Description { get; set; }
        }

        public static void Add(ScheduledAction action)
        {
            var records = Load();
            if (records.Any(x => x.Name == action.Name))
            {
                throw new InvalidOperationException("BNS Error: The action with the same name already exists: " + action.Name);
            }
            if (action is PeriodicTask && AgentHost.FindAgent() == null)
            {
                throw new InvalidOperationException("BNS Error: The app's manifest names no background agent");
            }
            var record = new ActionRecord
            {
                Name = action.Name,
                Kind = action.GetType().Name,
                BeginTime = action.BeginTime,
                ExpirationTime = action.ExpirationTime
            };
            var notification = action as ScheduledNotification;
            if (notification != null)
            {
                record.Title = notification.Title;
                record.Content = notification.Content;
                record.RecurrenceType = notification.RecurrenceType;
            }
            var reminder = action as Reminder;
            if (reminder != null && reminder.NavigationUri != null)
            {
                record.NavigationUri = reminder.NavigationUri.OriginalString;
            }
            var task = action as ScheduledTask;
            if (task != null)
            {
                record.Description = task.Description;
            }
            records.Add(record);
            Save(records);
        }

        public static ScheduledAction Find(string name)
        {
            return Load().Where(x => x.Name == name).Select(ToAction).FirstOrDefault();
        }

        public static IEnumerable<T> GetActions<T>() where T : ScheduledAction
        {
            return Load().Select(ToAction).OfType<T>().ToList();
        }

        public static void Remove(string name)
        {
            var records = Load();
            if (records.RemoveAll(x => x.Name == name) == 0)
            {
                throw new InvalidOperationException("BNS Error: There is no action named " + name);
            }
            Save(records);
        }

        private static ScheduledAction ToAction(ActionRecord record)
        {
            ScheduledAction action;
            if (record.Kind == "PeriodicTask")
            {
                action = new PeriodicTask(record.Name) { Description = record.Description };
            }
            else
            {
                action = new Reminder(record.Name)
                {
                    Title = record.Title,
                    Content = record.Content,
                    RecurrenceType = record.RecurrenceType,
                    NavigationUri = PhoneHost.ToUri(record.NavigationUri)
                };
            }
            action.BeginTime = record.BeginTime;
            action.ExpirationTime = record.ExpirationTime;
            return action;
        }

        private static List<ActionRecord> Load()
        {
            // This stub keeps actions in the app's own storage folder, where deleting the folder
            // clears them; the phone keeps them in the OS.
            return PhoneHost.LoadList("__ScheduledActions.json", new List<ActionRecord>());
        }

        private static void Save(List<ActionRecord> records)
        {
            PhoneHost.SaveList("__ScheduledActions.json", records);
        }
    }

    /// <summary>
    /// The app's background agent; the host runs it through Invoke.
    /// </summary>
    public abstract class ScheduledTaskAgent
    {
        public bool IsCompleted { get; private set; }

        public void Invoke(ScheduledTask task)
        {
            // The agent runs in the caller's process with no time limit in this stub, while the
            // phone stops a periodic agent after about 25 seconds.
            OnInvoke(task);
        }

        protected abstract void OnInvoke(ScheduledTask task);

        protected void NotifyComplete()
        {
            // This stub only sets IsCompleted; on the phone the call also tells the OS the agent
            // may be shut down.
            IsCompleted = true;
        }
    }
}
