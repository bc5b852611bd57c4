/*
 * Declares a SOAP contract and client for two history lookups, policies and claims. Each lookup is
 * keyed by plate, document type and document number, with a user and password sent in a message
 * header. CexperSoapClient wraps each call: it packs the arguments and header into a wrapped
 * request message, sends it through the ClientBase channel and returns the unwrapped result array.
 * Every type, element and action name is built on the one namespace in Ns.Uri.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

// The client of Fasecolda's "Cexper" SOAP service, with only the members CexperData uses; the endpoint
// comes from web.config system.serviceModel/client (contract fasecolda.cexper.CexperSoap).
namespace fasecolda.cexper
{
	internal static class Ns
	{
		/// <summary>
		/// Every XmlType, DataContract, message contract and SOAP action below is built from this
		/// value. Changing it changes every element namespace and action sent on the wire.
		/// </summary>
		public const string Uri = "http://tempuri.org/";
	}

	// Mono writes message headers with the DataContractSerializer even under [XmlSerializerFormat].
	[XmlType(Namespace = Ns.Uri), DataContract(Namespace = Ns.Uri)]
	public class UsuarioHeader
	{
		/// <summary>
		/// The DataMember Order values fix the header's child order as Usuario, then Clave.
		/// </summary>
		[DataMember(Order = 0)] public string Usuario { get; set; }
		[DataMember(Order = 1)] public string Clave { get; set; }
	}

	[XmlType(Namespace = Ns.Uri)]
	public class HistoricoPolizaCexper
	{
		public string NumeroPoliza { get; set; }
		public string NombreCompania { get; set; }
		public string Placa { get; set; }
		public string Asegurado { get; set; }
		public string Clase { get; set; }
		public string Tipo { get; set; }
		public int Modelo { get; set; }
		public DateTime FechaVigencia { get; set; }
		public DateTime FechaFinVigencia { get; set; }
		public string Vigente { get; set; }
	}

	[XmlType(Namespace = Ns.Uri)]
	public class HistoricoSiniestroCexper
	{
		public string NumeroSiniestro { get; set; }
		public string NombreCompania { get; set; }
		public string Placa { get; set; }
		public string Asegurado { get; set; }
		public DateTime FechaSiniestro { get; set; }
		/// <summary>
		/// Each claim carries its covers as a nested array of AmparoCexper, each holding just a
		/// name.
		/// </summary>
		public AmparoCexper[] Amparos { get; set; }
	}

	[XmlType(Namespace = Ns.Uri)]
	public class AmparoCexper
	{
		public string NombreAmparado { get; set; }
	}

	// [XmlSerializerFormat] on each operation: Mono reads it there only.
	[ServiceContract(Namespace = Ns.Uri)]
	public interface CexperSoap
	{
		/// <summary>
		/// The action is Ns.Uri followed by the operation name. ReplyAction "*" accepts a reply
		/// carrying any action.
		/// </summary>
		[OperationContract(Action = Ns.Uri + "HistoricoPolizas", ReplyAction = "*"), XmlSerializerFormat]
		HistoricoPolizasResponse HistoricoPolizas(HistoricoPolizasRequest request);

		[OperationContract(Action = Ns.Uri + "HistoricoSiniestros", ReplyAction = "*"), XmlSerializerFormat]
		HistoricoSiniestrosResponse HistoricoSiniestros(HistoricoSiniestrosRequest request);
	}

	/// <summary>
	/// IsWrapped with this WrapperName puts the body members inside one HistoricoPolizas element in
	/// Order: placa, tipoDocumento, documento. The credentials travel separately as a SOAP header.
	/// </summary>
	[MessageContract(WrapperName = "HistoricoPolizas", WrapperNamespace = Ns.Uri, IsWrapped = true)]
	public class HistoricoPolizasRequest
	{
		[MessageHeader(Namespace = Ns.Uri)] public UsuarioHeader UsuarioHeader;
		[MessageBodyMember(Namespace = Ns.Uri, Order = 0)] public string placa;
		[MessageBodyMember(Namespace = Ns.Uri, Order = 1)] public string tipoDocumento;
		[MessageBodyMember(Namespace = Ns.Uri, Order = 2)] public string documento;
	}

	[MessageContract(WrapperName = "HistoricoPolizasResponse", WrapperNamespace = Ns.Uri, IsWrapped = true)]
	public class HistoricoPolizasResponse
	{
		/// <summary>
		/// The whole reply body is this single array, and the client method returns it as is.
		/// </summary>
		[MessageBodyMember(Namespace = Ns.Uri, Order = 0)] public HistoricoPolizaCexper[] HistoricoPolizasResult;
	}

	/// <summary>
	/// Same shape as the policies request; only the wrapper and action names differ.
	/// </summary>
	[MessageContract(WrapperName = "HistoricoSiniestros", WrapperNamespace = Ns.Uri, IsWrapped = true)]
	public class HistoricoSiniestrosRequest
	{
		[MessageHeader(Namespace = Ns.Uri)] public UsuarioHeader UsuarioHeader;
		[MessageBodyMember(Namespace = Ns.Uri, Order = 0)] public string placa;
		[MessageBodyMember(Namespace = Ns.Uri, Order = 1)] public string tipoDocumento;
		[MessageBodyMember(Namespace = Ns.Uri, Order = 2)] public string documento;
	}

	[MessageContract(WrapperName = "HistoricoSiniestrosResponse", WrapperNamespace = Ns.Uri, IsWrapped = true)]
	public class HistoricoSiniestrosResponse
	{
		[MessageBodyMember(Namespace = Ns.Uri, Order = 0)] public HistoricoSiniestroCexper[] HistoricoSiniestrosResult;
	}

	/// <summary>
	/// No constructor is declared, so only the implicit parameterless one exists and the endpoint
	/// always comes from configuration.
	/// </summary>
	public class CexperSoapClient : ClientBase<CexperSoap>
	{
		public HistoricoPolizaCexper[] HistoricoPolizas(UsuarioHeader UsuarioHeader, string placa, string tipoDocumento, string documento)
		{
			// Builds the request, calls through Channel and returns the result array. The header
			// object is passed through unchanged, so credentials go with every call.
			return Channel.HistoricoPolizas(new HistoricoPolizasRequest { UsuarioHeader = UsuarioHeader, placa = placa, tipoDocumento = tipoDocumento, documento = documento }).HistoricoPolizasResult;
		}

		public HistoricoSiniestroCexper[] HistoricoSiniestros(UsuarioHeader UsuarioHeader, string placa, string tipoDocumento, string documento)
		{
			// Mirrors HistoricoPolizas, returning claims instead of policies.
			return Channel.HistoricoSiniestros(new HistoricoSiniestrosRequest { UsuarioHeader = UsuarioHeader, placa = placa, tipoDocumento = tipoDocumento, documento = documento }).HistoricoSiniestrosResult;
		}
	}
}
