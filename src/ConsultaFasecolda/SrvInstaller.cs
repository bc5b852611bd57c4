/*
 * Installer found by installation tools through RunInstaller. It registers the process as an
 * automatically started service named FasecoldaGuiaValores that runs under the LocalSystem
 * account.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace ConsultaFasecolda
{
    [RunInstaller(true)]
    public class SrvInstaller : Installer
    {
        public SrvInstaller()
        {
            var spi = new System.ServiceProcess.ServiceProcessInstaller();
            var si = new System.ServiceProcess.ServiceInstaller();
            spi.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            si.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // ServiceName identifies the service when it is started or removed; DisplayName is
            // only the label shown in the services list.
            si.ServiceName = "FasecoldaGuiaValores";
            si.DisplayName = "Fasecolda Guía de Valores";
            si.Description = string.Join("\n", new string[]
            {
                "Realiza las consultas a Fasecolda para Guia de Valores configuradas en BrareVio Web",
                "Para más información ejecutar el servicio por consola con los modificadores -c o -?",
                "Soporte https://soporte.example"
            });
            this.Installers.Add(spi);
            this.Installers.Add(si);
        }
    }
}
