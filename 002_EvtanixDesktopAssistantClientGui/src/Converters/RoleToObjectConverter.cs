/*
 * Picks one of several configurable objects for a message Role, such as a style or brush per
 * speaker. Each role has its own optional value, and DefaultValue is the shared fallback. Binding
 * back is not supported.
 */
using System;
using EnumsNET;
using Evtanix.DesktopAssistant.Core.Data;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    public class RoleToObjectConverter : IValueConverter
    {
        public object? SystemValue { get; set; }
        public object? HumanValue { get; set; }
        public object? AgentValue { get; set; }
        public object? DefaultValue { get; set; }

        public object? Convert(object value, Type targetType, object parameter, string language)
        {
            // The unboxing cast throws when value is null or is not a boxed Role.
            Role role = (Role)value;
            if (role == Role.System && SystemValue != null)
            {
                return SystemValue;
            }
            if (role == Role.Human && HumanValue != null)
            {
                return HumanValue;
            }
            if (role == Role.Agent && AgentValue != null)
            {
                return AgentValue;
            }
            // This catches both unlisted roles and listed roles whose own value is unset. For
            // example, Role.Human with HumanValue null returns DefaultValue. If DefaultValue is
            // also null, the exception below is thrown.
            if (DefaultValue != null)
            {
                return DefaultValue;
            }

            throw new InvalidOperationException("No object value defined for role " + role.AsString());
        }

        public object? ConvertBack(object? value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
