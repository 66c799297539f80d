/*
 * Reads a typed navigation parameter from a Prism NavigationContext. It throws
 * InvalidOperationException when the key is absent or the stored value is not a T.
 */
using Prism.Regions;
using System;
using System.Linq;

namespace ClientExtensions.Helpers
{
    public static class PrismHelper
    {
        public static T GetParameter<T>(this NavigationContext navigation_context, string parameter_name)
        {
            if (navigation_context.Parameters.All(p => p.Key != parameter_name))
                throw new InvalidOperationException($"Parameters does not contain key: {parameter_name}");

            T return_parameter;
            // A stored null fails the is-test, so a key that holds null also throws instead of
            // returning default(T).
            if (navigation_context.Parameters[parameter_name] is T)
                return_parameter = (T)navigation_context.Parameters[parameter_name];
            else
                throw new InvalidOperationException($"parameter must be {typeof(T)}");
            return return_parameter;
        }
    }
}
