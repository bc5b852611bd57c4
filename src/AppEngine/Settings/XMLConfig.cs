namespace AppEngine.Settings
{
    /// <summary>
    /// Gestión de la configuración alojada en un archivo formato XML
    /// </summary>
    public class XMLConfig 
    {
    }
}
