/*
 * Turns a list of text and action pairs into one choice dialog. Show resolves the
 * IActionChooserService through Caliburn's IoC, opens a builder with Start, adds each command in
 * the list's order, and then shows the builder.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Veldenor.Infra.UILogic.Services;

namespace Veldenor.Infra.UI.Controls.ActionChooser
{
    public class ActionChooserCommand
    {
        public ActionChooserCommand(string text, Action action)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; private set; }

        public Action Action { get; private set; }
    }

    /// <summary>
    /// Shows the commands through the app's action chooser service.
    /// </summary>
    public static class ActionChooser
    {
        public static void Show(IEnumerable<ActionChooserCommand> commands)
        {
            // IoC.Get resolves through the app bootstrapper's container, so Show only works once
            // that bootstrapper is configured.
            var chooser = IoC.Get<IActionChooserService>();
            var builder = chooser.Start();
            foreach (var command in commands)
            {
                builder.AddOption(command.Text, command.Action);
            }

            builder.Show();
        }
    }
}
