using System;
using System.Linq;
using System.Drawing;
using Cybelor.EvraRen.MVC.Interfaces;
using PriroDor.Common;
using Cybelor.EvraRen.MVC.Patterns;
using Android.OS;
using Android.Views;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Common.View
{
  /// <summary>
  /// View-implementation for MicroForms.
  /// </summary>
  public abstract class MicroFormView : SkinnedPanel
  {
    #region configuration

    private object _menuItems;
    private ContextMenuItem[] _contextItems = new ContextMenuItem[0];

    /// <summary>
    /// The ActionBar Configurations
    /// </summary>
    public ShellConfiguration ShellConfig { get; set; }

    /// <summary>
    /// The item (if any) to display in Navigation.ContextMenu
    /// </summary>
    public object MenuItems { get { return _menuItems; } set { _menuItems = value; } }

    #region IOnMenuItemClickListener (Android)

    /// <summary>
    /// Called to prepare the Options Menu.
    /// All actions of the menu should be set.
    /// </summary>
    /// <param name="menu">this is the options menu, in which you place your items.</param>
    public override bool OnPrepareOptionsMenu(IMenu menu) {
      var nextItem = menu.FindItem(Resource.Id.ActionBarNext);
      if (ShellConfig != null)
      {
        nextItem.SetVisible(ShellConfig.NextButtonLabel != null);
        if (ShellConfig.NextButtonLabel != null)
        {
          nextItem.SetTitle(ShellConfig.NextButtonLabel);
        }
        else if (ShellConfig.LeftBottomLabel != null)
        {
          nextItem.SetVisible(ShellConfig.LeftBottomLabel != null);
          nextItem.SetTitle(ShellConfig.LeftBottomLabel);
        }
      }

      menu.RemoveGroup(1);
      if (ShellConfig?.MenuContextName != null)
      {
        var contextMenu = new ContextMenuNotification(ShellConfig.MenuContextName);
        Facade.Instance.SendNotification(contextMenu);
        _contextItems = contextMenu.MenuItems.ToArray();
        for (var i = 0; i < _contextItems.Length; i++)
          menu.Add(1, i, i, _contextItems[i].Text);
      }

      var connectivityItem = menu.FindItem(Resource.Id.ActionBarConnectivity);

      if (Skin.Current == null) return base.OnPrepareOptionsMenu(menu);

      connectivityItem.SetIcon(Skin.Current.ConnectivityIcon);
      connectivityItem.SetVisible(NetworkProxy.GetNetworkStatus());

      return base.OnPrepareOptionsMenu(menu);
    }

    /// <summary>
    /// Called to Create the Options Menu.
    /// Standard method of building your options menu.
    /// </summary>
    /// <returns>True to display the menu.</returns>
    public override bool OnCreateOptionsMenu(IMenu menu)
    {
      MenuInflater.Inflate(Resource.Menu.MainMenu, menu);
      return base.OnCreateOptionsMenu(menu);
    }

    /// <summary>
    /// Called when item in option menu is selected.
    /// Good place to handle item based action selection.
    /// </summary>
    public override bool OnOptionsItemSelected(IMenuItem item) {
      if(ShellConfig == null) return true;
      if(item.GroupId == 1)
        Facade.Instance.NotifyObserversAsync(new ContextMenuItemNotification(_contextItems[item.ItemId].NotificationName, ShellConfig.MenuContextName, _menuItems));
      if(item.ItemId == Resource.Id.ActionBarNext)
      {
        if (ShellConfig.NextButtonAction != null)
        {
          ShellConfig.NextButtonAction(this, new EventArgs());
        }
        else if (ShellConfig.LeftBottomAction != null)
        {
          ShellConfig.LeftBottomAction(this, new EventArgs());
        }
      }
      return base.OnOptionsItemSelected(item);
    }

    #endregion

    #endregion

    protected virtual void SetCurrentViewContent()
    {
    }

    #region Base implementation on android side

    private MicroFormMediator _mediator;

    /// <summary>
    /// Handler for the back button; replaces the default back behaviour when set.
    /// </summary>
    public EventHandler BackButtonPress;

    /// <summary>
    /// MF Overriding callback. Sets the mediator and signals the mediator to provite meny data if present.
    /// Also call OnViewCreated and OnShow complete for consistent behaviour when child MFs are created.
    /// </summary>
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

      var mediatorName = Intent.Extras.GetString("Mediator Name");
      _mediator = Facade.Instance.RetrieveMediator<MicroFormMediator>(mediatorName);
      SetCurrentViewContent();
      ((Mediator)_mediator).ViewComponent = this;
      _menuItems = _mediator.GetContextMenuData();
      _mediator.OnViewCreated();
      _mediator.OnShowComplete();
    }

    /// <summary>
    /// MF Overriding callback. Signal the mediator.
    /// </summary>
    protected override void OnResume()
    {
      base.OnResume();
      _mediator.OnResume();
    }

    /// <summary>
    /// Provides a default back button behaviour for MFs.
    /// </summary>
    public override void OnBackPressed()
    {
      var keyCode = new Android.Views.View.KeyEventArgs(false, Keycode.Back, null);
      if (BackButtonPress != null)
        BackButtonPress(this, keyCode);
      else {
        Facade.Instance.SendNotification(new ShellNavigateRemoveNotification(_mediator));
        base.OnBackPressed();
      }
    }
    #endregion
    #region constructors

    /// <summary>
    /// default constructor. values will have to be adjusted after.
    /// </summary>
    protected MicroFormView()
    { }

    /// <summary>
    /// creates view with given rectangle.
    /// </summary>
    /// <param name="bounds">client area rectangle</param>
    protected MicroFormView(Rectangle bounds)
      : base(bounds.X, bounds.Y, bounds.Width, bounds.Height)
    { }

    /// <summary>
    /// creates view with given client area position/size.
    /// </summary>
    /// <param name="x">origin</param>
    /// <param name="y">origin</param>
    /// <param name="width">client area width</param>
    /// <param name="height">client area height</param> 
    protected MicroFormView(int x, int y, int width, int height)
      : base(x, y, width, height)
    { }

    #endregion

    public void InvokeOnUIThread(Action action) {
      
      if (Looper.MyLooper() != Looper.MainLooper) {
        RunOnUiThread(action);
      }
      else {
        action();
      }
    }
  }
}
