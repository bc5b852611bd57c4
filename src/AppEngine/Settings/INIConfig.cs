namespace AppEngine.Settings
{

    /// <summary>
    /// Este objeto gestiona las peticiones al recurso de archivo de configuración alojado en el sistema de archivo
    /// </summary>
    public class INIConfig
    {
    }
}
