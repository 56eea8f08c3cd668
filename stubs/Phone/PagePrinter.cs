// Stands in for the phone's screen: prints what the shown page would display, its view model's
// properties, lists and pivot, and the open dialog.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Caliburn.Micro;
using Microsoft.Phone.Controls;

namespace WindowsPhone.Host
{
    public static class PagePrinter
    {
        public static void Print(PhoneApplicationFrame frame)
        {
            if (frame == null)
            {
                Console.WriteLine("no app runs");
                return;
            }

            var viewModel = frame.CurrentPage != null ? frame.CurrentPage.DataContext : null;
            if (viewModel == null)
            {
                Console.WriteLine("page: none");
            }
            else
            {
                Console.WriteLine("page: " + viewModel.GetType().FullName);
                // Lists the view model's readable public properties whether or not the page's view
                // binds them, so the print can show values that a phone screen would not display.
                PrintObject(viewModel, "  ", true);
            }

            foreach (var popup in Popup.OpenPopups)
            {
                Console.WriteLine("dialog:");
                var n = 0;
                foreach (var element in ((Panel)popup.Child).Children)
                {
                    if (element is TextBlock text)
                    {
                        Console.WriteLine("  " + text.Text);
                    }
                    else if (element is Button button)
                    {
                        Console.WriteLine("  (" + n++ + ") " + button.Content);
                    }
                }
            }
        }

        /// <summary>
        /// The view model's own properties (Caliburn's skipped but DisplayName); for a conductor
        /// its items, the active one marked, and the active item's content one level down.
        /// </summary>
        private static void PrintObject(object target, string indent, bool top)
        {
            foreach (var property in Properties(target))
            {
                object value;
                try
                {
                    value = property.GetValue(target);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine(indent + property.Name + " = <" + e.InnerException.GetType().Name + ">");
                    continue;
                }

                if (value is IEnumerable items && !(value is string) && !(value is byte[]))
                {
                    Console.WriteLine(indent + property.Name + ":");
                    PrintItems(items, indent + "  ", null);
                }
                else
                {
                    Console.WriteLine(indent + property.Name + " = " + Format(value, 0));
                }
            }

            if (target is IParent parent)
            {
                var active = target is IHaveActiveItem haveActive ? haveActive.ActiveItem : null;
                Console.WriteLine(indent + "Items:");
                PrintItems(parent.GetChildren(), indent + "  ", active);
                if (active != null && top)
                {
                    Console.WriteLine(indent + "active " + active.GetType().Name + ":");
                    PrintObject(active, indent + "  ", false);
                }
            }
        }

        private static void PrintItems(IEnumerable items, string indent, object active)
        {
            var i = 0;
            foreach (var item in items)
            {
                var text = active != null && item is IHaveDisplayName named ? named.DisplayName : Format(item, 0);
                Console.WriteLine(indent + "[" + i++ + "] " + text + (item != null && item == active ? "  (active)" : string.Empty));
            }
        }

        /// <summary>
        /// Caliburn's DisplayName only when it was given one (its default is the type's name).
        /// </summary>
        private static PropertyInfo[] Properties(object target)
        {
            return target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.GetIndexParameters().Length == 0 && x.CanRead)
                .Where(x => x.DeclaringType.Namespace != "Caliburn.Micro" || x.Name == "DisplayName")
                .Where(x => x.Name != "DisplayName" || !Equals(x.GetValue(target), target.GetType().FullName))
                .ToArray();
        }

        /// <summary>
        /// Plain values as they are; the apps' own objects, contacts and coordinates as
        /// {Name=value, ...} down to a second level; lists inside them inline.
        /// </summary>
        private static string Format(object value, int depth)
        {
            if (value == null)
            {
                return "null";
            }

            var type = value.GetType();
            if (value is string || type.IsPrimitive || type.IsEnum || value is Uri)
            {
                return value.ToString();
            }

            if (value is DateTime time)
            {
                return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            if (value is IFormattable formattable)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }

            if (value is byte[] bytes)
            {
                return "<" + bytes.Length + " bytes>";
            }

            if (value is IEnumerable items)
            {
                return "[" + string.Join(", ", items.Cast<object>().Select(x => Format(x, depth))) + "]";
            }

            var ns = type.Namespace ?? string.Empty;
            var expanded = ns.StartsWith("Veldenor") || ns == "Microsoft.Phone.UserData" || ns == "System.Device.Location";
            if (!expanded || depth > 1)
            {
                return type.Name;
            }

            var parts = Properties(value).Select(x =>
            {
                try
                {
                    return x.Name + "=" + Format(x.GetValue(value), depth + 1);
                }
                catch (TargetInvocationException)
                {
                    return null;
                }
            });
            return "{" + string.Join(", ", parts.Where(x => x != null)) + "}";
        }
    }
}
