using Microsoft.Win32;
using System;
using System.Security;
using System.IO;
using System.Diagnostics;
using AppEngine.Lib;

namespace AppEngine.Settings
{
    /// <summary> Clase compatible para acceder a información del Registro de Windows </summary>
    public class WinReg
    {
        /// <summary> nombre de la aplicación que usará este objeto </summary>
        public string appName;

        /// <summary> Constructor de un objeto de acceso al Registro de Windows </summary>
        /// <param name="applicationName">nombre del las configuraciones que usará este objeto</param>
        /// <exception cref="ArgumentNullException">Ocurre cuando no se indica un nombre de aplicación válido</exception>
        public WinReg(string applicationName) {
            if (string.IsNullOrEmpty(applicationName))
                throw new ArgumentNullException("Es necesario un nombre de aplicación válido");

            appName = applicationName;
        }

        /// <summary> Método para crear un valor en una sección de configuración </summary>
        /// <param name="Section">Section donde se quiere crear el valor de configuración</param>
        /// <param name="Key">Nombre del valor de configuración</param>
        /// <param name="Setting">Valor de configuración</param>
        /// <param name="Type">Tipo de dato del valor que se registrará en la configuración</param>
        /// <exception cref="SecurityException">Este evento es lanzado cuando no se tiene acceso de administrador para escribir configuraciones en el registro de windows.</exception>
        [DebuggerNonUserCode]
        public void setSetting(string Section, string Key, string Setting, RegistryValueKind Type = RegistryValueKind.String)
        {
            if (string.IsNullOrEmpty(Section))
                throw new ArgumentNullException("Se requiere especificar un nombre de sección válido");

            Setting = Setting ?? string.Empty;
            RegistryKey root = null;
            RegistryKey app = null;
            RegistryKey section = null;

            try
            {
                // Opens HKCU\Software with write access; every value this class writes lives under
                // HKCU\Software\<appName>\<Section>.
                root = Registry.CurrentUser.OpenSubKey("Software", true);
            }
            catch (System.Security.SecurityException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [HKCU.Software]\n" + ex.Message, Log.RegisterEventType.Error);
                // After logging, the SecurityException is rethrown unchanged, so callers still see
                // it. Other exceptions from this open are neither logged nor caught here.
                throw;
            }

            // A null root means Software could not be opened. The method logs and returns without
            // writing anything, and it throws nothing.
            if (root == null) {
                Log.RegisterEvent("No fue posible acceder al registro. [HKCU.Software]\n", Log.RegisterEventType.Error);
                return;
            }
            
            // The application key is opened first and created only when it is missing, so values
            // already in it are kept.
            app = root.OpenSubKey(this.appName, true);
            if (app == null)
            {
                app = root.CreateSubKey(this.appName);
                // When creation returns null, the method returns without logging and the value is
                // not written.
                if (app == null) return;
            }

            section = app.OpenSubKey(Section, true);
            if (section == null)
            {
                // A missing section is created on first write, so setting the first value of a new
                // section needs no separate step.
                section = app.CreateSubKey(Section);
                if (section == null) return;
            }

            // Key is not checked here. A null or empty Key writes the section's default value, and
            // a Setting that cannot be converted to Type makes SetValue throw, which this method
            // does not catch.
            section.SetValue(Key, Setting, Type);
        }

        /// <summary>
        /// Consulta un valor de la configuración para un nombre de clave dado
        /// </summary>
        /// <param name="Section">Nombre de la sección</param>
        /// <param name="Key">Nombre de la clave</param>
        /// <param name="defaultValue">Valor por defecto si la clave no existe</param>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public string getSetting(string Section, string Key, string defaultValue = "")
        {
            try
            {
                // The key is opened read-only. When appName or Section is missing, OpenSubKey
                // returns null rather than throwing, so both cases fall back to defaultValue.
                var section = Registry.CurrentUser.OpenSubKey($@"software\{this.appName}\{Section}", false);
                if (section == null) return defaultValue;
                object value = section.GetValue(Key);
                if (value == null) return defaultValue;
                // Values of any registry kind are turned into text with ToString. For example, a
                // DWORD holding 42 comes back as "42".
                return value.ToString();
            }
            catch (SecurityException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
                return defaultValue;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
                return defaultValue;
            }
            catch (IOException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
                return defaultValue;
            }
        }

        /// <summary>
        /// Consulta un valor númerico de la configuración para un nombre de clave dado
        /// </summary>
        /// <param name="Section">Nombre de la sección</param>
        /// <param name="Key">Nombre de la clave</param>
        /// <param name="defaultValue">Valor por defecto si la clave no existe</param>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public int getSettingInt(string Section, string Key, int defaultValue = 0)
        {
            try
            {
                RegistryKey section = Registry.CurrentUser.OpenSubKey($@"software\{this.appName}\{Section}", false);

                if (section == null) return defaultValue;

                // GetValueKind is called before the value is read. A missing Key makes it throw
                // IOException, which is caught below, so the result is defaultValue with a log
                // entry.
                if (section.GetValueKind(Key) == RegistryValueKind.DWord)
                    return (int)section.GetValue(Key);
                else
                {
                    Log.RegisterEvent("El valor de registro. [" + Section + "." + Key + "] no es númerico (DWORD)", Log.RegisterEventType.Error);
                    return defaultValue;
                }
            }
            catch (SecurityException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
                return defaultValue;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
                return defaultValue;
            }
            catch (IOException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
                return defaultValue;
            }
        }

        /// <summary> Remueve un valor de la configuración </summary>
        /// <param name="Section">Nombre de la sección</param>
        /// <param name="Key">Nombre de la clave a eliminar</param>
        [DebuggerNonUserCode]
        public void clearSetting(string Section, string Key)
        {
            // A null or empty Section makes the method return silently, while setSetting throws
            // for the same input.
            if (string.IsNullOrEmpty(Section)) return;

            RegistryKey root = null;
            RegistryKey app = null;
            RegistryKey section = null;

            // These opens sit outside the try, so a SecurityException raised while opening a key
            // reaches the caller without being logged.
            root = Registry.CurrentUser.OpenSubKey("software", true);
            if (root == null) return;
            
            app = root.OpenSubKey(this.appName, true);
            if (app == null) return;
           
            section = app.OpenSubKey(Section, true);
            if (section == null) return;

            try
            {
                // The second argument, false, means a missing value is not an error, so clearing
                // the same value twice does nothing.
                section.DeleteValue(Key, false);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
            }
            catch (System.Security.SecurityException ex)
            {
                Log.RegisterEvent("Problemas de acceso al registro. [" + Section + "." + Key + "]\n" + ex.Message, Log.RegisterEventType.Error);
            }
        }

        /// <summary> Remueve la configuración completa completa de la aplicación en el registro de Windows </summary>
        [DebuggerNonUserCode]
        public void clearAppSettings()
        {
            RegistryKey root = null;
            root = Registry.CurrentUser.OpenSubKey("software", true);
            if (root == null) return;

            try
            {
                // This removes appName together with every section and value below it. When
                // appName does not exist, DeleteSubKeyTree throws ArgumentException, which these
                // handlers do not catch.
                root.DeleteSubKeyTree(this.appName);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + this.appName + "]\n" + ex.Message, Log.RegisterEventType.Error);
            }
            catch (System.Security.SecurityException ex)
            {
                Log.RegisterEvent("Problemas de acceso al registro. [" + this.appName + "]\n" + ex.Message, Log.RegisterEventType.Error);
            }
        }

        /// <summary> Remueve una sección completa de la configuración </summary>
        /// <param name="Section">Nombre de la sección a eliminar</param>
        [DebuggerNonUserCode]
        public void clearSection(string Section)
        {
            if (string.IsNullOrEmpty(Section)) return;

            RegistryKey root = null;
            RegistryKey app = null;

            root = Registry.CurrentUser.OpenSubKey("software", true);
            if (root == null) return;
            
            app = root.OpenSubKey(this.appName, true);
            if (app == null) return;
            
            try
            {
                // This removes the section and all of its values and subkeys. A section that does
                // not exist throws ArgumentException, which is not caught here.
                app.DeleteSubKeyTree(Section);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.RegisterEvent("Error de acceso al registro. [" + Section + "]\n" + ex.Message, Log.RegisterEventType.Error);
            }
            catch (System.Security.SecurityException ex)
            {
                Log.RegisterEvent("Problemas de acceso al registro. [" + Section + "]\n" + ex.Message, Log.RegisterEventType.Error);
            }
        }

        /// <summary> Obtiene un valor de una clave de registro concreto </summary>
        /// <param name="Path">Ruta del valor a recuperar del registro. p.ej: @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run\MyApp"</param>
        /// <param name="Key">Nombre de la clave del registro a recuperar</param>
        /// <param name="DefaultValue">Valor por defecto si no se encuentra la clave del registro.</param>
        /// <returns>En el caso de encontrar el valor en el registro se retornará este, en caso contrario se retornará defaultValue. </returns>
        public static string getValue(string Path, string Key, string DefaultValue = null)
        {
            try
            {
                // Registry.GetValue expects Path to begin with a root name such as
                // HKEY_CURRENT_USER. When the key is missing it returns null, and when the value
                // is missing it returns DefaultValue.
                object value = Registry.GetValue(Path, Key, DefaultValue);
                if (value != null) return value.ToString();
            }
            catch (Exception ex)
            {
                Log.RegisterEvent(string.Format("Error al recuperar valor del registro. Se retorna valor por defecto [{0}.{1} = {2}].\n{3}", Path, Key, DefaultValue, ex.Message), Log.RegisterEventType.Error);
            }
            return DefaultValue;
        }
    }
}
