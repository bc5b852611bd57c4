namespace ASP
{
    /// <summary>
    /// The web application class (site/Global.asax), the type the pages' ApplicationInstance casts to.
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
