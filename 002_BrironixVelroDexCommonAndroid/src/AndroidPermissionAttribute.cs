/*
 * Whenever an instance of this attribute is constructed, its permission kind and Android
 * permission string are passed to the current BaseActivity's NotifyPermissions.
 */
using System;
using Brironix.VelroDex.Common.Util;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Android
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AndroidPermissionAttribute : Attribute
    {
        public AndroidPermissionAttribute(PermissionsEnum type, string permission)
        {
            ((BaseActivity)Forms.Context).NotifyPermissions(type, permission);
        }
    }
}
