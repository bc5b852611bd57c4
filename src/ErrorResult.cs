/*
 * Failure response that defaults to code 500 and type code 1004. Exist (false) and
 * ErrorDescription are always serialized. Callers may overwrite ResultCode, as ExisteAfiliado does
 * with 404.
 */
using Galterex.Services;
using System.Runtime.Serialization;

/// <summary>
/// Descripción breve de ErrorResult
/// </summary>
[DataContract]
public class ErrorResult : Response
{
    [DataMember]
    public bool Exist { get; set; } = false;

    [DataMember]
    public string ErrorDescription { get; set; }

    public ErrorResult()
    {
        this.ResultCode = 500;
        this.ResultTypeCode = 1004;
        this.ResultTypeName = "ErrorResult";
    }
}
