/*
 * Holds private static factory methods, one per page type: restore-password, default and login.
 * Each one returns a page from HttpRuntime.WebObjectActivator when one is registered and otherwise
 * uses the page's parameterless constructor.
 */
namespace __ASP {
    internal class FastObjectFactory_app_web_czpfp5vu {
        
        /// <summary>
        /// The private constructor means the class is used only through its static methods.
        /// </summary>
        private FastObjectFactory_app_web_czpfp5vu() {
        }
        
        /// <summary>
        /// When an activator is set, its result is returned unchanged, even if it cannot supply the
        /// page type.
        /// </summary>
        private static object Create_ASP_restorepwd_aspx() {
            if ((System.Web.HttpRuntime.WebObjectActivator != null)) {
                return System.Web.HttpRuntime.WebObjectActivator.GetService(typeof(global::ASP.restorepwd_aspx));
            }
            else {
                return new global::ASP.restorepwd_aspx();
            }
        }
        
        private static object Create_ASP_default_aspx() {
            if ((System.Web.HttpRuntime.WebObjectActivator != null)) {
                return System.Web.HttpRuntime.WebObjectActivator.GetService(typeof(global::ASP.default_aspx));
            }
            else {
                return new global::ASP.default_aspx();
            }
        }
        
        private static object Create_ASP_login_aspx() {
            if ((System.Web.HttpRuntime.WebObjectActivator != null)) {
                return System.Web.HttpRuntime.WebObjectActivator.GetService(typeof(global::ASP.login_aspx));
            }
            else {
                return new global::ASP.login_aspx();
            }
        }
    }
}
