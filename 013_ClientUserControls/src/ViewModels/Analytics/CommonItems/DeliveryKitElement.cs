using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using ClientUserControls.Helpers;
using Extensions.CommonTypes.ProjectKit;
using static Extensions.CommonTypes.ProjectKit.CommonProjectKit;
using Extensions.Interfaces.Logic.MainServer;
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions;

namespace ClientUserControls.ViewModels.Analytics.CommonItems
{
	/// <summary>
	/// Представляет из себя вью-модель элемента комплекта 
	/// </summary>
    public class DeliveryKitElement : BindableBase
	{
		/// <summary>
		/// Исполнители комплекта
		/// </summary>
		public ObservableCollection<UserDefault> Executors
		{
			get => executors;
			set
			{
				executors = value;
				RaisePropertyChanged(nameof(Executors));
			}
		}
		/// <summary>
		/// Ответственные за комплект
		/// </summary>
		public List<UserDefault> Responsibles
		{
			get => responsibles;
			set
			{
				responsibles = value;
				RaisePropertyChanged(nameof(Responsibles));
			}
		}
		/// <summary>
		/// Статус комплекта
		/// </summary>
		public KitStatus Status
		{
			get => status;
			set
			{
				status = value;
				RaisePropertyChanged(nameof(Status));
			}
		}
		/// <summary>
		/// Свойство для хранения комплекта
		/// </summary>
		public CommonProjectKit Kit
		{
			get => kit;
			set
			{
				kit = value;
				RaisePropertyChanged(nameof(Kit));
			}
		}
		/// <summary>
		/// Создаёт экземпляр класса <see cref="DeliveryKitElement"/>
		/// </summary>
		/// <param name="kit">Комплект элемента</param>
		public DeliveryKitElement(CommonProjectKit kit)
		{
			// Both collections are created empty here so that GetStatusAndExecutorAsync can append
			// to them without null checks.
			Executors = new ObservableCollection<UserDefault>();
			Responsibles = new List<UserDefault>();
			Kit = kit;
		}
		/// <summary>
		/// Загружает статус комплекта, его исполнителей и ответственных
		/// </summary>
		public async Task GetStatusAndExecutorAsync()
		{
			// A logic instance is requested per call for the kit's project and disposed in
			// finally, even if either request fails.
			var kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Kit.IdProject);
			try
			{
				// Status comes from the kit passed in, not from the server; only the user lists
				// are requested.
				Status = Kit.KitStat;
				// The lists are appended and never cleared, so calling this twice adds every user
				// a second time.
				Executors.AddRange((await kit_logic.GetExecutorUsersByIdKitAsync(Kit.Id, CancellationToken.None)).ToUserDefault());
				// Responsibles is a plain List, so additions here raise no change notification;
				// only the earlier setter assignment does.
				Responsibles.AddRange((await kit_logic.GetResponsibleUsersByIdKitAsync(Kit.Id, CancellationToken.None)).ToUserDefault());
			}
			finally
			{
				if(kit_logic is not null) kit_logic.Dispose();
			}
		}
		/// <summary>
		/// Исполнитель
		/// </summary>
		private ObservableCollection<UserDefault> executors;
		/// <summary>
		/// Ответственный
		/// </summary>
		private List<UserDefault> responsibles;
		/// <summary>
		/// Статус комплекта
		/// </summary>
		private KitStatus status;
		/// <summary>
		/// Комплект элемента
		/// </summary>
		private CommonProjectKit kit;
	}
}
