using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Extensions.Logger;

namespace Extensions.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]

	public sealed class LoggingServiceBehaviorAttribute : Attribute, IServiceBehavior
	{		

		public void Validate(ServiceDescription service_description, ServiceHostBase service_host_base)
		{
		}

		public void AddBindingParameters(ServiceDescription service_description, ServiceHostBase service_host_base, Collection<ServiceEndpoint> endpoints, BindingParameterCollection binding_parameters)
		{
		}

		/// <summary>
		/// Adds one logging handler to each channel dispatcher; the cast assumes every dispatcher
		/// is a ChannelDispatcher.
		/// </summary>
		public void ApplyDispatchBehavior(ServiceDescription service_description, ServiceHostBase service_host_base)
		{
			foreach (ChannelDispatcherBase channel_dispatcher_base in service_host_base.ChannelDispatchers)
			{
				ChannelDispatcher channel_dispatcher = (ChannelDispatcher) channel_dispatcher_base;
				channel_dispatcher.ErrorHandlers.Add(new LoggingErrorHandler());
			}
		}

		private sealed class LoggingErrorHandler : IErrorHandler
		{			
			/// <summary>
			/// Leaves fault unchanged, so WCF builds its default fault; error is checked for null
			/// here.
			/// </summary>
			public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
			{
				Log.Instance.For(this).Error(error?.Message, error);				
			}

			public bool HandleError(Exception error)
			{
				Log.Instance.For(this).Error(error.Message, error);
				// Returning false lets WCF carry on with its default handling after logging.
				return false;
			}
		}
	}
}
