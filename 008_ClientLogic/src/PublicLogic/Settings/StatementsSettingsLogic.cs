/*
 * Persists statement-page settings in a StatementsSettingsV2 record from the session's local
 * settings store: overwork drafts, a manager name and a list width. Each write loads the record,
 * creates the draft set if it is null, changes it and saves it back, while reads load and return
 * without saving. Drafts can be removed either by OverworkDraft equality or by matching the date,
 * from and to fields.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Settings;
using Extensions.LocalSettingsModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static Extensions.LocalSettingsModels.StatementsSettingsV2;

namespace ClientLogic.PublicLogic.Settings {
	internal sealed class StatementsSettingsLogic : IStatementsSettingsLogic {
		private readonly ILocalSettingsLogic local_settings;

		internal StatementsSettingsLogic() {
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
		}

		private StatementsSettingsV2 GetState() => local_settings.GetState<StatementsSettingsV2>(typeof(StatementsSettingsV2));
		private void SaveState(StatementsSettingsV2 settings) => local_settings.SaveState(settings);

		public void SaveOverworkToDraft(DateTime date, DateTime from, DateTime to) {
			var settings = GetState();
			if(settings.OverworkDrafts is null) settings.OverworkDrafts = new HashSet<OverworkDraft>();
			settings.OverworkDrafts.Add(new OverworkDraft(date, from, to));
			SaveState(settings);
		}
		/// <summary>
		/// Replaces old_value with new_value when old_value is present; when it is absent,
		/// new_value is simply added.
		/// </summary>
		public void SaveOrChangeOverworkToDraft(OverworkDraft old_value, OverworkDraft new_value) {
			var settings = GetState();
			if(settings.OverworkDrafts is null) settings.OverworkDrafts = new HashSet<OverworkDraft>();
			if(settings.OverworkDrafts.Contains(old_value)) {
				settings.OverworkDrafts.Remove(old_value);
			}
			settings.OverworkDrafts.Add(new_value);
			SaveState(settings);
		}
		public IEnumerable<OverworkDraft> GetOverworkDrafts() {
			var settings = GetState();
			if(settings.OverworkDrafts is null) settings.OverworkDrafts = new HashSet<OverworkDraft>();
			return settings.OverworkDrafts;
		}
		public void RemoveOverworkDraft(DateTime date, DateTime from, DateTime to) {
			var settings = GetState();
			if(settings.OverworkDrafts is null) settings.OverworkDrafts = new HashSet<OverworkDraft>();
			// Removes every draft whose three fields equal the arguments, regardless of what
			// OverworkDraft's own equality says.
			settings.OverworkDrafts.RemoveWhere(o => o.Date == date && o.From == from && o.To == to);
			SaveState(settings);
		}
		/// <summary>
		/// Removal here depends on OverworkDraft's equality and hash code.
		/// </summary>
		public void RemoveOverworkDraft(OverworkDraft overwork_draft) {
			var settings = GetState();
			if(settings.OverworkDrafts is null) settings.OverworkDrafts = new HashSet<OverworkDraft>();
			settings.OverworkDrafts.Remove(overwork_draft);
			SaveState(settings);
		}
		public void RemoveOverworkDrafts((DateTime Date, DateTime From, DateTime To)[] overworks) {
			var settings = GetState();
			if(settings.OverworkDrafts is null) settings.OverworkDrafts = new HashSet<OverworkDraft>();
			foreach(var overwork in overworks) {
				// SingleOrDefault throws InvalidOperationException if two drafts match one tuple.
				// Tuples with no match are skipped.
				var existing_overwork = settings.OverworkDrafts.SingleOrDefault(o => o.Date == overwork.Date && o.From == overwork.From && o.To == overwork.To);
				if(existing_overwork != null) {
					settings.OverworkDrafts.Remove(existing_overwork);
				}
			}
			SaveState(settings);
		}
		public string GetManagerName() {
			var settings = GetState();
			return settings.ManagerName;
		}
		/// <summary>
		/// The name is stored as given, with no check for null or empty.
		/// </summary>
		public void SetManagerName(string manager_name) {
			var settings = GetState();
			settings.ManagerName = manager_name;
			SaveState(settings);
		}
		public double GetMyStatementsListWidth() {
			var settings = GetState();
			return settings.MyStatementsListWidth;
		}
		/// <summary>
		/// Only widths of zero or less are rejected. Unlike the privates list width, no range clamp
		/// is applied, and the getter returns the stored value as is.
		/// </summary>
		public void SetMyStatementsListWidth(double width) {
			if(width <= 0) throw new ArgumentOutOfRangeException(nameof(width));
			var settings = GetState();
			settings.MyStatementsListWidth = width;
			SaveState(settings);
		}
	}
}
