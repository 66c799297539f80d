using System;
using System.ComponentModel;
using System.Windows;
using ClientExtensions.Contracts.ExternalWindow;

namespace ClientUserControls.Controls {
/// <summary>
/// Расширяем Window
/// </summary>
public sealed class ExternalWindow : Window, IExternalWindow{
	private WindowState last_window_state;
	private readonly Guid guid;
	private int? id;

	public Guid Guid => this.guid;
	public int? Id => this.id;

	/// <summary>
	/// если true окно закроеться
	/// </summary>
	public bool CanShutdown { get; set; } 

	/// <summary>
	/// если IsClosed = true И CanShutdown = false 
	/// то окно заново показать не получиться
	/// </summary>
	public bool IsClosed { get; private set; } 


	public event EventHandler<Guid> OnShutdown;
	public event EventHandler<Guid> OnShutdownRequest;


	double IExternalWindow.Left {
		get => this.Left;
		set => this.Left = value;
	}

	double IExternalWindow.Top {
		get => this.Top;
		set => this.Top = value;
	}

	WindowState IExternalWindow.WindowState {
		get => this.WindowState;
		set => this.WindowState = value;
	}

	WindowStartupLocation IExternalWindow.WindowStartupLocation {
		get => this.WindowStartupLocation;
		set => this.WindowStartupLocation = value;
	}

	bool IExternalWindow.IsVisible => this.IsVisible;


	public ExternalWindow() {
		this.guid = Guid.NewGuid();
		this.CanShutdown = true;
	}

	/// <summary>
	/// Minimized is never stored, so Open restores to Normal or Maximized rather than staying
	/// minimized.
	/// </summary>
	protected override void OnStateChanged(EventArgs e) {
		base.OnStateChanged(e);
		if (this.WindowState == WindowState.Minimized) return;
		this.last_window_state = this.WindowState;
	}

	protected override void OnClosing(CancelEventArgs e) {
		// When shutdown is not allowed the close is cancelled and the owner is told via
		// OnShutdownRequest, which may call Shutdown.
		if (!this.CanShutdown) {
			e.Cancel = true;
			this.OnShutdownRequest?.Invoke(this, this.Guid);
		}
		base.OnClosing(e);
	}

	protected override void OnClosed(EventArgs e) {
		this.IsClosed = true;
		// The DataContext must be an IExternalWindowViewModel; anything else throws after the
		// window is already closed, and OnShutdown is not raised.
		if (this.DataContext is IExternalWindowViewModel view_model) {
			view_model.Dispose();
		}
		else
			throw new InvalidOperationException();

		this.OnShutdown?.Invoke(this, this.Guid);
		base.OnClosed(e);
	}



	public void SetId(int id) {
		this.id = id;
	}

	/// <summary>
	/// Если IsVisible = true то окно активируется, 
	/// иначе если Visible во взвешеном состоянии то он активируеться
	/// иначе он покажеться.
	/// </summary>
	public void Open() {
		if (this.IsVisible) {
			if (this.WindowState == WindowState.Minimized)
				this.WindowState = this.last_window_state;
			this.Activate();
		}
		else
			this.Show();
	}


	/// <summary>
	/// Принудительно закрывает окна если нужно.
	/// </summary>
	public void Shutdown() {
		// Allowed first so OnClosing does not cancel this close.
		this.CanShutdown = true;
		this.Close();
	}
}
}
