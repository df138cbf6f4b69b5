/*
 * Checks one runtime permission and, when it is not already granted, asks the user for it through
 * the Permissions plugin. If the request still does not grant it, an alert offers to open the
 * app's system settings page. The returned status is the latest one known: the checked status, or
 * the result of the request.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using static XamarinTordaRioApp.AppCode.Constants;
using System.Collections.Generic;

namespace XamarinTordaRioApp.Utils
{
    public static class Permissions
    {

        public static async Task<PermissionStatus> CheckPermissions(Permission permission)
        {
            var permissionsNeededList = new List<Permission>();
            permissionsNeededList.Add(permission);

            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            var premissionSkip = false;
            if (permissionStatus == PermissionStatus.Denied ||
                permissionStatus == PermissionStatus.Unknown)
            {
                premissionSkip = true;
            }
            // Any status other than Granted leads to a request; Denied and Unknown already fall in
            // that set.
            if (premissionSkip ||
                permissionStatus != PermissionStatus.Granted)
            {
                // For the location permission, the shared OPEN_PAGE flag from Constants is cleared
                // before the prompt appears.
                if (permission == Permission.Location)
                    OPEN_PAGE = false;

                var results = await CrossPermissions.Current.RequestPermissionsAsync(permissionsNeededList.ToArray());

                // If the plugin reports no result for this permission, the status from the initial
                // check is returned unchanged.
                if (!results.ContainsKey(permission))
                {
                    return permissionStatus;
                }

                permissionStatus = results[permission];

                if (results[permission] != PermissionStatus.Granted)
                {
                    permissionStatus = results[permission];

                    // we don't have the permission, warn that this could be a problem
                    var title = $"Permiso de {permission}";
                    var query = $"El permiso {permission} es requerido.";
                    var yes = "Configuración";
                    var no = "Quizá después";

                    // With no current application or main page there is nothing to show the alert
                    // on, so the status is returned without asking.
                    var task = Application.Current?.MainPage?.DisplayAlert(title, query, yes, no);
                    if (task == null)
                        return permissionStatus;

                    var answer = await task;
                    // DisplayAlert returns true for the first button, which opens the device
                    // settings; the status returned is still the refused one, since no re-check
                    // follows.
                    if (answer)
                    {
                        // slide out the settings page,
                        // it is like a page of the app,
                        // but provided by the device
                        CrossPermissions.Current.OpenAppSettings();
                    }

                    return permissionStatus;
                }
            }

            return permissionStatus;
        }
    }
}
