/*
 * Response for a rejected token. The constructor sets code 401, type code 1001 and the fixed
 * description Invalid Token.
 */
using Galterex.Services;
using System.Runtime.Serialization;

/// <summary>
/// Descripción breve de InvalidTokenResult
/// </summary>
[DataContract]
public class InvalidTokenResult : Response
{
    [DataMember(EmitDefaultValue = false)]
    public string ErrorDescription { get; set; }

    public InvalidTokenResult()
    {
        this.ResultCode = 401;
        this.ResultTypeCode = 1001;
        this.ResultTypeName = "InvalidTokenResult";
        this.ErrorDescription = "Invalid Token";
    }
}
