/*
 * Stores the display options of the linear graph in a LinearGraphSettings object from the shared
 * local settings store. The stored fields can be null, and each getter substitutes its own default
 * for a null field: true for the four flags, 3 for the scale and three preset entries for the
 * viewing settings. Each setter goes through DefaultSetter, which loads the state, applies one
 * change and saves it.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Settings;
using Extensions.LocalSettingsModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientLogic.PublicLogic.Settings
{
	internal sealed class LinearGraphSettingsLogic : ILinearGraphSettingsLogic
	{
		private readonly ILocalSettingsLogic local_settings;


		internal LinearGraphSettingsLogic()
		{
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
		}


		private LinearGraphSettings GetState() => local_settings.GetState<LinearGraphSettings>(typeof(LinearGraphSettings));


		private void SaveState(LinearGraphSettings settings) => local_settings.SaveState(settings);


		/// <summary>
		/// Shared load-modify-save step. The setter runs synchronously between the load and the
		/// save.
		/// </summary>
		private void DefaultSetter(Action<LinearGraphSettings> setter)
		{
			LinearGraphSettings settings = GetState();
			setter(settings);
			SaveState(settings);
		}


		#region Methods

		/// <summary>
		/// This is an explicit interface implementation, so it can be called only through an
		/// ILinearGraphSettingsLogic reference.
		/// </summary>
		IEnumerable<SettingData> ILinearGraphSettingsLogic.GetViewingSettings()
		{
			// The default array is built anew on each call while no viewing settings are stored,
			// and it is not saved.
			return GetState().ViewingSettings ?? new SettingData[]
			{
				new SettingData(1, null),
				new SettingData(2, null),
				new SettingData(10, 1)
			};
		}


		public void SetViewingSettings(IEnumerable<SettingData> value)
		{
			// ToArray copies the sequence when the setter runs, so later changes to the caller's
			// sequence are not stored. A null value makes ToArray throw before anything is saved.
			DefaultSetter(s => s.ViewingSettings = value.ToArray());
		}


		public bool GetViewPlan()
		{
			return GetState().ViewPlan ?? true;
		}


		public void SetViewPlan(bool value)
		{
			DefaultSetter(s => s.ViewPlan = value);
		}


		public bool GetViewFact()
		{
			return GetState().ViewFact ?? true;
		}


		public void SetViewFact(bool value)
		{
			DefaultSetter(s => s.ViewFact = value);
		}


		public bool GetLineView()
		{
			return GetState().LineView ?? true;
		}


		public void SetLineView(bool value)
		{
			DefaultSetter(s => s.LineView = value);
		}


		public bool GetMinIsNow()
		{
			return GetState().MinIsNow ?? true;
		}


		public void SetMinIsNow(bool value)
		{
			DefaultSetter(s => s.MinIsNow = value);
		}


		public double GetScale()
		{
			return GetState().Scale ?? 3;
		}


		public void SetScale(double value)
		{
			DefaultSetter(s => s.Scale = value);
		}

		#endregion

	}

}
