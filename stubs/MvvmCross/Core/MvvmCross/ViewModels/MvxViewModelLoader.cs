// Replacement for MvvmCross 3's view model loading: build through IoC, Init with named parameters, Start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;

namespace Cirrious.MvvmCross.ViewModels
{
    /// <summary>
    /// Turns a navigation request into a started view model: it builds the type through IoC, passes
    /// the parameter object's property values, or its dictionary entries, by name to each public
    /// Init, then calls Start, and stores the result on the request so that a later Load returns
    /// it. This stub takes no saved state and so has no restore step, unlike MvvmCross 3, whose
    /// loader calls ReloadState between Init and Start when saved state is given.
    /// </summary>
    public static class MvxViewModelLoader
    {
        /// <summary>
        /// Fills request.ViewModel (unless already set): builds request.ViewModelType through IoC
        /// (constructor injection), calls each public Init method with the parameter object's
        /// property values matched by parameter name (converted to the parameter's type; a missing
        /// or unconvertible value gives the type's default), then calls Start.
        /// </summary>
        public static IMvxViewModel Load(MvxViewModelRequest request)
        {
            if (request.ViewModel != null)
                return request.ViewModel;

            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var values = ReadValues(request.ParameterObject);
            CallInit(viewModel, values);
            viewModel.Start();
            request.ViewModel = viewModel;
            return viewModel;
        }

        private static Dictionary<string, object> ReadValues(object parameterObject)
        {
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (parameterObject == null)
                return values;

            var dictionary = parameterObject as IDictionary<string, string>;
            if (dictionary != null)
            {
                foreach (var pair in dictionary)
                    values[pair.Key] = pair.Value;
                return values;
            }

            var type = parameterObject.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal))
                return values;

            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                values[property.Name] = property.GetValue(parameterObject, null);
            }
            return values;
        }

        private static void CallInit(IMvxViewModel viewModel, Dictionary<string, object> values)
        {
            var inits = viewModel.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == "Init" && !m.IsGenericMethodDefinition);
            foreach (var init in inits)
            {
                var parameters = init.GetParameters();
                var arguments = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    object value;
                    values.TryGetValue(parameters[i].Name, out value);
                    arguments[i] = ConvertValue(value, parameters[i].ParameterType);
                }
                try
                {
                    init.Invoke(viewModel, arguments);
                }
                catch (TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                }
            }
        }

        private static object DefaultOf(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>Converts a navigation value to targetType (Guid from text, enums from name or number, nullable wrappers...).</summary>
        public static object ConvertValue(object value, Type targetType)
        {
            if (value == null)
                return DefaultOf(targetType);
            if (targetType.IsInstanceOfType(value))
                return value;

            var underlying = Nullable.GetUnderlyingType(targetType) ?? targetType;
            try
            {
                if (underlying.IsInstanceOfType(value))
                    return value;
                if (underlying == typeof(string))
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                if (underlying == typeof(Guid))
                    return Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
                if (underlying.IsEnum)
                {
                    var text = value as string;
                    if (text != null)
                        return Enum.Parse(underlying, text, true);
                    return Enum.ToObject(underlying, Convert.ChangeType(value, Enum.GetUnderlyingType(underlying), CultureInfo.InvariantCulture));
                }
                if (value is Enum)
                    value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
                if (typeof(IConvertible).IsAssignableFrom(underlying))
                    return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }
            catch (ArgumentException) { }
            Mvx.Warning("Navigation value {0} could not be converted to {1}; the default is used", value, targetType.Name);
            return DefaultOf(targetType);
        }
    }
}
