/*
 * Generic column holder whose constructor only queries GlobalServerCan and passes the result to
 * the given delegate. The four properties have private setters, so only code inside this class can
 * fill them.
 */
using System;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LicenseType;
using Extensions.Helpers;
using CoreLogicC;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData
{
    public class FlagDynamicColumnData<T>
    {
        public string Name { get; private set; }
        public string Tooltip { get; private set; }
        public T Value { get; private set; }
        public string DisplayValue { get; private set; }

        public FlagDynamicColumnData(Action<GlobalServerCanResult> data_setter)
        {
            data_setter(CoreLogicFactory.Instance.SystemLogic.GlobalServerCan());
        }
    }
}
