// Stand-in for the phone's background agent host: it runs the agent the app's manifest names
// (WMAppManifest.xml, ExtendedTask/BackgroundServiceAgent) with the app's registered periodic task.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Phone.Scheduler;

namespace WindowsPhone.Host
{
    public static class AgentHost
    {
        /// <summary>
        /// Loads the agent's assembly by name, creates the agent and invokes it with the
        /// registered periodic task; returns the agent (IsCompleted tells whether it finished).
        /// </summary>
        public static ScheduledTaskAgent Run()
        {
            var element = FindAgent();
            if (element == null)
            {
                throw new InvalidOperationException("The app's manifest names no background agent");
            }
            var task = ScheduledActionService.GetActions<PeriodicTask>().FirstOrDefault();
            if (task == null)
            {
                throw new InvalidOperationException("The app has registered no periodic task");
            }
            var typeName = (string)element.Attribute("Type");
            var assembly = Assembly.Load((string)element.Attribute("Source"));
            var agent = (ScheduledTaskAgent)Activator.CreateInstance(assembly.GetType(typeName, true));
            agent.Invoke(task);
            PhoneHost.Report("agent " + typeName + " ran for " + task.Name + (agent.IsCompleted ? ", completed" : ", not completed"));
            return agent;
        }

        /// <summary>
        /// The manifest's BackgroundServiceAgent element of a ScheduledTaskAgent; null when there
        /// is no manifest or it names no agent.
        /// </summary>
        internal static XElement FindAgent()
        {
            var path = Path.Combine(PhoneHost.PackageFolder, "WMAppManifest.xml");
            if (!File.Exists(path))
            {
                return null;
            }
            return XDocument.Load(path).Descendants()
                .Where(x => x.Name.LocalName == "ExtendedTask")
                .SelectMany(x => x.Elements())
                .FirstOrDefault(x => x.Name.LocalName == "BackgroundServiceAgent"
                                     && (string)x.Attribute("Specifier") == "ScheduledTaskAgent");
        }
    }
}
