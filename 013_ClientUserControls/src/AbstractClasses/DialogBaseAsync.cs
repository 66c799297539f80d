using ClientExtensions;
namespace ClientUserControls.AbstractClasses
{
	///<summary>
	/// Базовый класс для диалоговых окон.
	///</summary>	
	public abstract class DialogBaseAsync<TResult> : DialogBase<TResult>
	{

		protected bool show_bottom_button_panel;

		#region Properties

		/// <summary>
		/// Заголовок диалогового окна
		/// </summary>
		public string Title
		{ get; }

		/// <summary>
		/// Является ли техническим диалогом. Технические диалоги в своей работе опираются только на Tag.
		/// </summary>
		protected bool IsTechnicalDialog
		{
			// Tag is cast to bool without a type check, so a non-null Tag of any other type throws
			// InvalidCastException; a null Tag means an ordinary dialog.
			get
			{
				if (Tag != null)
				{
					return (bool)Tag;
				}
				return false;
			}
		}

		/// <summary>
		/// Ширина окна
		/// </summary>
		public double WindowWidth { get; set; }
		/// <summary>
		/// длина окна
		/// </summary>
		public double WindowHeight { get; set; }

		public override bool ShowBottomButtonPanel => show_bottom_button_panel;
        #endregion

        /// <summary>
        /// Инициирует новый экземпляр класса <see cref="DialogBaseAsync{TResult}"/>
        /// </summary>
        /// <param name="dialogBaseData">Данные диалога.</param>
        public DialogBaseAsync(ClientExtensions.Models.DialogBaseData dialogBaseData) : base(dialogBaseData)
		{
			// A null dialog data or an empty title both fall back to the same placeholder, so
			// Title is never null or empty.
			if (dialogBaseData != null)
			{
				if (!string.IsNullOrEmpty(dialogBaseData.Title))
					Title = dialogBaseData.Title;
				else
					Title = "Нет заголовка";
			}
			else
			{
				Title = "Нет заголовка";
			}

			// Size starts from shared constants; derived dialogs may shadow or override these
			// values.
			WindowWidth = ClientConstants.WindowWidth;
			WindowHeight = ClientConstants.MinWindowHeight;
		}


		protected override bool CanAccept() => true;
	}
}
