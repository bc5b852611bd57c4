/*
 * Serializable envelope that every service returns, carrying a result code plus a result type code
 * and name. The KnownType list lets the data-contract serializer accept the listed result
 * subclasses wherever a Response is declared.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace Galterex.Services {
  /// <summary>
  /// Respuesta estándar para cualquier servicio
  /// </summary>
  [DataContract]
  // Mono's WCF ignores [ServiceKnownType]: the results the services answer are known here.
  [KnownType(typeof(InvalidTokenResult)), KnownType(typeof(AfiliadoInfoResult)), KnownType(typeof(IncapacidadInfoResult)), KnownType(typeof(ErrorResult))]
  public class Response {
    [DataMember]
    public Int32 ResultCode { get; set; }

    [DataMember]
    public int ResultTypeCode { get; set; }

    [DataMember]
    public string ResultTypeName { get; set; }

  }
}
