using System;
using System.Threading;
using Prism.Mvvm;

namespace ClientExtensions.AbstractClasses
{
	/// <summary>
	/// Bindable view model that owns resources. Dispose runs SafeDispose exactly once, however
	/// often and from however many threads it is called.
	/// </summary>
	public abstract class BindableDisposableBase : BindableBase, IDisposable
	{
		private int is_disposed;

		public bool IsDisposed => is_disposed != 0;

		public void Dispose()
		{
			if (Interlocked.Exchange(ref is_disposed, 1) != 0)
				return;
			SafeDispose();
			GC.SuppressFinalize(this);
		}

		protected abstract void SafeDispose();
	}
}
