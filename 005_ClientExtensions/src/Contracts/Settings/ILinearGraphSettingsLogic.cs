/*
 * Getter and setter pairs for a linear graph's local settings: viewing setting data, plan and fact
 * visibility, line view, whether the minimum is now, and the scale.
 */
using System.Collections.Generic;
using Extensions.LocalSettingsModels;

namespace ClientExtensions.Contracts.Settings
{
	public interface ILinearGraphSettingsLogic
	{
		IEnumerable<SettingData> GetViewingSettings();
		void SetViewingSettings(IEnumerable<SettingData> value);
		bool GetViewPlan();
		void SetViewPlan(bool value);
		bool GetViewFact();
		void SetViewFact(bool value);
		bool GetLineView();
		void SetLineView(bool value);
		bool GetMinIsNow();
		void SetMinIsNow(bool value);
		double GetScale();
		void SetScale(double value);
	}
}
