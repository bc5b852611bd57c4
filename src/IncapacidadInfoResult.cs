/*
 * Disability-check response that carries only Exist, which is serialized even when false. The
 * constructor sets code 200 and type code 1003.
 */
using Galterex.Services;
using System.Runtime.Serialization;

/// <summary>
/// Descripción breve de IncapacidadInfoResult
/// </summary>
[DataContract]
public class IncapacidadInfoResult : Response
{
    [DataMember]
    public bool Exist { get; set; } = false;

    public IncapacidadInfoResult()
    {
        this.ResultCode = 200;
        this.ResultTypeCode = 1003;
        this.ResultTypeName = "IncapacidadInfoResult";
    }
}
