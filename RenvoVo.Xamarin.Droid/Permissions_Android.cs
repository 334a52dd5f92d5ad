/*
 * Answers the shared IPermissions contract on Android, registered through the Xamarin.Forms
 * DependencyService, for phone state, storage and camera access. Each request yields true when
 * granted and false when refused or when anything throws. On Android 13 and later it checks and
 * requests the native permission on the current activity. It then waits on a per-permission task
 * that OnRequestPermissionsResult completes once the result arrives. On older versions it goes
 * through the Plugin.Permissions CrossPermissions API instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenvoVo.Xamarin.Interfaces;
using Android;
using Android.Content.PM;
using Android.Runtime;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(RenvoVo.Xamarin.Droid.Permissions_Android))]

namespace RenvoVo.Xamarin.Droid
{
    /// <summary>
    ///  class invocada por Permissions para saber si se tiene acceso a los permisos requeridos
    /// </summary>
    public class Permissions_Android : IPermissions
    {
        /// <summary>
        /// The user's answers awaited by the requests below, by permission. Android answers a request
        /// later, through MainActivity.OnRequestPermissionsResult, never inside RequestPermissions.
        /// </summary>
        static readonly Dictionary<string, TaskCompletionSource<bool>> answers = new Dictionary<string, TaskCompletionSource<bool>>();

        /// <summary>
        /// Returns the pending task for a permission, creating one when none is waiting, so
        /// overlapping requests for the same permission share one answer. For example, two camera
        /// requests made before the user replies both await the same task and both resume on one
        /// callback.
        /// </summary>
        static Task Answered(string permission) =>
            (answers.TryGetValue(permission, out var answer) ? answer : answers[permission] = new TaskCompletionSource<bool>()).Task;

        /// <summary>
        /// Every listed permission that has a waiting task is removed and completed, so the next
        /// request starts a fresh task; names with no waiter are ignored. The result is always true
        /// whatever the user chose, because each caller reads the real state with
        /// CheckSelfPermission afterwards. If this is never called after a request, that request
        /// stays pending.
        /// </summary>
        public static void OnRequestPermissionsResult(string[] permissions)
        {
            foreach (var permission in permissions)
                if (answers.Remove(permission, out var answer)) answer.SetResult(true);
        }

        public async Task<bool> RequestPermissionPhone()
        {
            try
            {
                // Tiramisu is API level 33.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                {
                    var activity = global::Xamarin.Essentials.Platform.CurrentActivity;
                    string[] permissions = { Manifest.Permission.ReadPhoneState };
                    if (activity.CheckSelfPermission(Manifest.Permission.ReadPhoneState) != Android.Content.PM.Permission.Granted)
                    {
                        // Request code 0 is shared by all three requests; answers are matched by
                        // permission name, not by code.
                        activity.RequestPermissions(permissions, 0); 
                        // The check below reads the state once the user has answered the dialog.
                        await Answered(Manifest.Permission.ReadPhoneState);
                        if (activity.CheckSelfPermission(Manifest.Permission.ReadPhoneState) == Android.Content.PM.Permission.Granted)
                        {
                            return true;
                        }
                        return false;
                    }
                    // Already granted, so no dialog is shown.
                    return true;
                }

                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<PhonePermission>();
                if (status != PermissionStatus.Granted)
                {
                    // The rationale answer is not used; only the status returned by the request
                    // decides the result.
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Phone);
                    status = await CrossPermissions.Current.RequestPermissionAsync<PhonePermission>();
                }
                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception, from the activity or the plugin, is reported as a refusal.
                return false;
            }
        }


        /// <summary>
        /// Storage is checked as ReadMediaImages on Android 13 and later and as the plugin's
        /// StoragePermission before that; the flow otherwise matches the phone request.
        /// </summary>
        public async Task<bool> RequestPermissionStorage()
        {
            try
            {
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                {
                    var activity = global::Xamarin.Essentials.Platform.CurrentActivity;
                    if (activity.CheckSelfPermission(Manifest.Permission.ReadMediaImages) != Android.Content.PM.Permission.Granted)
                    {
                        string[] permissions = { Manifest.Permission.ReadMediaImages };
                        activity.RequestPermissions(permissions, 0);
                        await Answered(Manifest.Permission.ReadMediaImages);
                        if (activity.CheckSelfPermission(Manifest.Permission.ReadMediaImages) == Android.Content.PM.Permission.Granted)
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                }
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();
                if (status != PermissionStatus.Granted)
                {
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    status = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();
                }
                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same flow as the phone request, applied to the camera permission.
        /// </summary>
        public async Task<bool> RequestPermissionCamera()
        {
            try
            {
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                {
                    var activity = global::Xamarin.Essentials.Platform.CurrentActivity;
                    string[] permissions = { Manifest.Permission.Camera };
                    if (activity.CheckSelfPermission(Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted)
                    {
                        activity.RequestPermissions(permissions, 0);
                        await Answered(Manifest.Permission.Camera);
                        if (activity.CheckSelfPermission(Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted)
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                }
                // Before Android 13 the plugin checks first and prompts only when the permission
                // is not yet granted.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>();
                if (status != PermissionStatus.Granted)
                {
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    status = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                }
                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
