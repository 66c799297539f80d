using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace ClientExtensions.AbstractClasses
{
	/// <summary>
	/// Errors per property, found by the validation attributes of the owner's properties; shared
	/// by the validable base classes.
	/// </summary>
	public sealed class ValidationErrors
	{
		private readonly object owner;
		private readonly Action<string> raise_errors_changed;
		private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
		private readonly object sync = new object();

		public ValidationErrors(object owner, Action<string> raise_errors_changed)
		{
			this.owner = owner;
			this.raise_errors_changed = raise_errors_changed;
		}

		public bool HasErrors
		{
			get { lock (sync) return errors.Count > 0; }
		}

		public IEnumerable GetErrors(string property_name)
		{
			lock (sync)
			{
				if (string.IsNullOrEmpty(property_name))
					return errors.Values.SelectMany(e => e).ToList();
				return errors.TryGetValue(property_name, out var list) ? list.ToList() : new List<string>();
			}
		}

		/// <summary>
		/// Checks the value against the attributes of the property and stores the messages, or
		/// clears them when the value passes; listeners hear of the change either way.
		/// </summary>
		public bool Validate(object value, string property_name)
		{
			if (string.IsNullOrEmpty(property_name)) throw new ArgumentNullException(nameof(property_name));
			var results = new List<ValidationResult>();
			var context = new ValidationContext(owner) { MemberName = property_name };
			var is_valid = Validator.TryValidateProperty(value, context, results);
			lock (sync)
			{
				if (is_valid)
					errors.Remove(property_name);
				else
					errors[property_name] = results.Select(r => r.ErrorMessage).ToList();
			}
			raise_errors_changed(property_name);
			return is_valid;
		}

		public Task<bool> ValidateAsync(object value, string property_name)
			=> Task.Run(() => Validate(value, property_name));

		/// <summary>
		/// Drops every stored error; listeners hear of each property that had one.
		/// </summary>
		public void Clear()
		{
			string[] names;
			lock (sync)
			{
				names = errors.Keys.ToArray();
				errors.Clear();
			}
			foreach (var name in names) raise_errors_changed(name);
		}
	}
}
