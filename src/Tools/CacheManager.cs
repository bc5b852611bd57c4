/*
 * Thin front over AppEngine.Lib.CacheManager. It registers how TAppUser and TModule instances are
 * built from an id, then forwards Get, Add and Clear with the same id key.
 */
using Galterex.Process.Data;
using AppEngine.Lib;

namespace Tools {
  /// <summary>
  /// Administrador de entidades. Asegura que las entidades no se creen más de una vez, 
  /// y se administren en cachés bajo un esquema de administración de memoria que reduce la posibilidad de errores de aplicación
  /// asociados al consumo inadecuado de memoria RAM
  /// </summary>
  public class CacheManager {

    /// <summary>
    /// The static constructor runs before any member of this class is used, so both factories are
    /// registered before the first Get through here. Each factory builds the entity from its id.
    /// </summary>
    static CacheManager() {
      AppEngine.Lib.CacheManager.RegisterType(typeof(TAppUser), new AppEngine.Lib.CacheManager.GetInstance(
        delegate(int id) {
          return new TAppUser(id);
        }));
      AppEngine.Lib.CacheManager.RegisterType(typeof(TModule), new AppEngine.Lib.CacheManager.GetInstance(
        delegate (int id) {
          return new TModule(id);
        }));
    }

    /// <summary>
    /// Obtiene la entidad indicada de la caché, si no existe, la genera, la almacena en caché y la retorna
    /// </summary>
    /// <typeparam name="T">Tipo de dato a obtener</typeparam>
    /// <param name="ID">Clave de la instancia a obtener</param>
    /// <returns>Instancia del tipo de dato obtenida del caché</returns>
    public static T Get<T>(int ID) {
      return AppEngine.Lib.CacheManager.Get<T>(ID);
    }

    public static void Add<T>(T value_object, int id) {
      AppEngine.Lib.CacheManager.Add<T>(value_object, id);
    }

    /// <summary>
    /// Elimina todas las instancias de un tipo específico que presenten la clave ID en su información. 
    /// </summary>
    /// <typeparam name="T">Tipo de instancias a limpiar</typeparam>
    /// <param name="ID">Clave de las instancias a limpiar</param>
    public static void Clear<T>(int ID) {
      // Session calls this after saving a TAppUser, so the next Get builds a fresh instance
      // instead of returning the cached one.
      AppEngine.Lib.CacheManager.Clear<T>(ID);
    }
  }
}
