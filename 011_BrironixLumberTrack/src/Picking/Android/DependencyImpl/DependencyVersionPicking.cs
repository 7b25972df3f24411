/*
 * Answers version and branding questions from shared UI code by reading metadata off the executing
 * assembly. The assembly attribute registers this class with the Xamarin.Forms DependencyService,
 * so callers reach it through IDependencyVersion. Each of the four text methods looks up one
 * assembly-level attribute directly, ignoring inherited ones, and returns that attribute's single
 * property. GetVersion instead formats the assembly version number.
 */
using Brironix.LumberTrack.Common.UI.Interfaces;
using System;
using System.Reflection;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Picking.Android.DependencyImpl.DependencyVersionPicking))]

namespace Brironix.LumberTrack.Picking.Android.DependencyImpl
{
    public class DependencyVersionPicking : Java.Lang.Object, IDependencyVersion
    {
        public string GetCompanyName()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            // The assembly must carry an AssemblyCompany attribute, because GetCustomAttribute
            // returns null when it is absent and reading Company would then throw; the other
            // lookups have the same precondition.
            AssemblyCompanyAttribute attribute =
                (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute), false);

            string companyName = attribute.Company;
            return companyName;
        }

        public string GetCopyright()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            AssemblyCopyrightAttribute attribute =
                (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute), false);

            string copyright = attribute.Copyright;
            return copyright;
        }

        public string GetProductName()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            AssemblyProductAttribute attribute =
                (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute), false);

            string product = attribute.Product;
            return product;
        }

        public string GetInformationalVersion()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            AssemblyInformationalVersionAttribute attribute =
                (AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyInformationalVersionAttribute), false);

            string version = attribute.InformationalVersion;
            return version;
        }

        public string GetVersion()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            return $"{version.Major}.{version.Minor}.{version.Build}";
        }
    }
}
