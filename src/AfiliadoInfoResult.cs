/*
 * Success response for an affiliate lookup, with code 200 and type code 1002 set in the
 * constructor. Name and company members are left out of the serialized message when null, while
 * Exist is always written.
 */
using Galterex.Services;
using System.Runtime.Serialization;

/// <summary>
/// Descripción breve de AfiliadoInfoResult
/// </summary>
[DataContract]
public class AfiliadoInfoResult : Response
{
    [DataMember(EmitDefaultValue = false)]
    public string FirstName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string LastName { get; set; }


    [DataMember(EmitDefaultValue = false)]
    public string FullName { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Company { get; set; }

    [DataMember]
    public bool Exist { get; set; } = false;

    public AfiliadoInfoResult()
    {
        this.ResultCode = 200;
        this.ResultTypeCode = 1002;
        this.ResultTypeName = "AfiliadoInfoResult";
    }
}
