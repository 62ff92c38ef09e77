using System.Collections.Generic;
using System.Linq;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    /// <summary>
    /// Logs a user in, one step for each notification it is registered under: pick the user, enter the
    /// password, pick the route. The current user and route are set at the end; the route sends
    /// Proxy/Route/Route_Changed, which loads the route's location packages.
    /// </summary>
    class UserLoginCommand : SimpleCommand
    {
        public const string SWITCHBOARD_LOGIN_CLICKED = "Switchboard_Login_Clicked";
        public const string LOGIN_USER_SELECTED = "Shell/Login_User_Selected";
        public const string LOGIN_PASSWORD_ENTERED = "Shell/Login_Password_Entered";
        public const string LOGIN_ROUTE_SELECTED = "Shell/Login_Route_Selected";

        public override void Execute(INotification notification)
        {
            switch (notification.Name)
            {
                case SWITCHBOARD_LOGIN_CLICKED:
                    ShowUserList();
                    break;

                case LOGIN_USER_SELECTED:
                    // SelectListMediator: { Value = user, State }
                    ShowPasswordInput((User)notification["Value"]);
                    break;

                case LOGIN_PASSWORD_ENTERED:
                    OnPasswordEntered(notification);
                    break;

                case LOGIN_ROUTE_SELECTED:
                    // SelectListMediator: { Value = route, State = user }
                    Login((User)notification["State"], (Route)notification["Value"]);
                    break;
            }
        }

        private void ShowUserList()
        {
            var users = Facade.RetrieveProxy<UserProxy>().Users;
            if (users == null || users.Count == 0)
            {
                return;
            }

            SendNotification(new ShellShowSelectListNotification
            {
                DataSource = users,
                ScreenTitle = "Select User",
                SubmitNotificationName = LOGIN_USER_SELECTED
            });
        }

        private void ShowPasswordInput(User user)
        {
            SendNotification(new ShellShowKeyInputNotification
            {
                InputType = InputType.Text,
                ScreenTitle = "Enter Password",
                SubmitNotificationName = LOGIN_PASSWORD_ENTERED,
                State = user
            });
        }

        private void OnPasswordEntered(INotification notification)
        {
            if (notification.Body is KeyValuePair<string, object>)
            {
                // KeyInputDialog: KeyValuePair(password, State = user)
                var user = (User)notification["Value"];
                if (!user.ComparePassword((string)notification["Key"]))
                {
                    var alert = new MessageDialog
                    {
                        Message = "Invalid password.",
                        CancelText = null,
                        Payload = user
                    };
                    alert.Result += OnInvalidPasswordClosed;

                    SendNotification(new ShellModalDialogNotification(alert));
                    return;
                }

                ShowRouteList(user);
                return;
            }

            // A body that carries the user as State and no password (TestProject's AutoStartupCommand): the user
            // is logged in at once, on the first of its routes, before the sender goes on to read Route.Current.
            var autoUser = (User)notification["State"];
            var routes = GetRoutes(autoUser);
            if (routes.Count == 0)
            {
                return;
            }

            Login(autoUser, routes[0]);
        }

        private void OnInvalidPasswordClosed(object sender, DialogEventArgs e)
        {
            if (e.Result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            ShowPasswordInput((User)e.Payload);
        }

        private void ShowRouteList(User user)
        {
            var routes = GetRoutes(user);
            if (routes.Count == 0)
            {
                return;
            }

            SendNotification(new ShellShowSelectListNotification
            {
                DataSource = routes,
                ScreenTitle = "Select Route",
                SubmitNotificationName = LOGIN_ROUTE_SELECTED,
                State = user
            });
        }

        private IList<Route> GetRoutes(User user)
        {
            // The user's own routes (Users.xml), in their SortOrder.
            var routes = Facade.RetrieveProxy<RouteProxy>().Routes ?? new List<Route>();
            return user.RouteList.OrderBy(e => e.SortOrder).SelectMany(e => routes.Where(r => r.RouteID == e.RouteID)).ToList();
        }

        private void Login(User user, Route route)
        {
            Facade.RetrieveProxy<UserProxy>().CurrentUser = user;

            Activity.Add(ActivityType.UserLogon, null, user.UserID, user.DisplayName);

            // Proxy/Route/Route_Changed: RouteChangedCommand loads the route's location packages, and then
            // LocationPackagesLoadedCommand turns the switchboard to "NoLocation".
            Facade.RetrieveProxy<RouteProxy>().CurrentRoute = route;
        }
    }
}
