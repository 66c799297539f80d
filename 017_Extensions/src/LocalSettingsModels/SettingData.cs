/*
 * Pairs an int id with an untyped value; the parameterless constructor leaves both default.
 */
namespace Extensions.LocalSettingsModels
{
	public sealed class SettingData
	{
		public int Id { get; set; }
		public object Value { get; set; }

		public SettingData()
		{
		}

		public SettingData(int id, object value)
		{
			this.Id = id;
			this.Value = value;
		}
	}
}
