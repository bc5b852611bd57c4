/*
 * Holds one record of length- and range-limited fields. String setters cut values to a maximum
 * length through max_len, and integer setters force values into a range through min_max_value, so
 * stored values fit their limits without raising any error. The enums TIPO_NOVEDAD and
 * TIPO_CONCEPTO_POLIZA type cod_novedad and concepto_poliza.
 */
using System;
using Tools;

/// <summary>
/// Descripción breve de ResultAdresPol
/// </summary>
public class ResultAdresPol
{

	public ResultAdresPol()
	{
	}


    /// <summary>
    /// Niguna is 0, so it is also the value cod_novedad holds until it is set.
    /// </summary>
    public enum TIPO_NOVEDAD {
        Niguna = 0,
        N01 = 1, 
        N02 = 2, 
        N03 = 3, 
        N04 = 4, 
        N05 = 5, 
        N06 = 6
    };

    /// <summary>
    /// No member has the value 0, so concepto_poliza holds the unnamed value 0 until it is
    /// assigned.
    /// </summary>
    public enum TIPO_CONCEPTO_POLIZA {
        PolizaNueva = 1,
        PolizaExistente = 2
    };


    /// <summary>
    /// Returns the value unchanged when it fits, otherwise its first len characters. For example, a
    /// 20-character string set on vin_vehiculo keeps only its first 17.
    /// </summary>
    private string max_len(string value, int len)
    {
        if (value.Length <= len)
        {
            return value;
        }
        
        return value.Substring(0,len);
    }
    /// <summary>
    /// Clamps into [min, max], checking the upper bound first. With 1800 and 2199, 2250 becomes
    /// 2199, 1700 becomes 1800, and 2000 is kept.
    /// </summary>
    private int min_max_value(int value, int min, int max)
    {
        if(value <= max)
        {
            if(value >= min)
            {
                return value;
            }

            return min;
        }

        return max;
    }


    private string COD_ASEGURADORA;
    /// <summary>
    /// Every string property follows this pattern: the setter stores the truncated value and the
    /// getter returns it. Reading back can therefore give a shorter string than the one that was
    /// set.
    /// </summary>
    public string cod_aseguradora { set { COD_ASEGURADORA = max_len(value,6);}  get { return COD_ASEGURADORA; } }

    private string NUM_PAPELERIA_POL;
    public string num_papeleria_pol { set { NUM_PAPELERIA_POL = max_len(value,20); } get { return NUM_PAPELERIA_POL; } }

    private string NUM_POLIZA;
    public string num_poliza { set { NUM_POLIZA = max_len(value, 20); } get { return NUM_POLIZA; } }

    private TIPO_CONCEPTO_POLIZA CONCEPTO_POLIZA;
    public TIPO_CONCEPTO_POLIZA concepto_poliza { set { CONCEPTO_POLIZA = value; } get { return CONCEPTO_POLIZA; } }

    private TIPO_NOVEDAD COD_NOVEDAD;
    public TIPO_NOVEDAD cod_novedad { set { COD_NOVEDAD = value; } get { return COD_NOVEDAD; } }

    private DateTime FECHA_EXPEDICION;
    public DateTime fecha_expedicion { set { FECHA_EXPEDICION = value; } get { return FECHA_EXPEDICION; } }

    private DateTime FECHA_INICIO_VIGENCIA;
    public DateTime fecha_inicio_vigencia { set { FECHA_INICIO_VIGENCIA = value; } get { return FECHA_INICIO_VIGENCIA; } }

    private DateTime FECHA_VENCIMIENTO_VIGENCIA;
    public DateTime fecha_vencimiento_vigencia { set { FECHA_VENCIMIENTO_VIGENCIA = value; } get { return FECHA_VENCIMIENTO_VIGENCIA; } }

    private int COD_TARIFA;
    /// <summary>
    /// Values outside 0 to 999 are clamped, so -5 is stored as 0.
    /// </summary>
    public int cod_tarifa { set { COD_TARIFA = min_max_value(value,0,999); } get { return COD_TARIFA; } }

    private int MODELO_VEHICULO;
    public int modelo_vehiculo { set { MODELO_VEHICULO = min_max_value(value, 1800, 2199); } get { return MODELO_VEHICULO; } }

    private string TIPO_IDENTIFICACION_PROPIETARIO;
    public string tipo_identificacion_propietario { set { TIPO_IDENTIFICACION_PROPIETARIO = max_len(value,2);  } get { return TIPO_IDENTIFICACION_PROPIETARIO; } }

    private string NUM_IDENTIFICAION_PROPIETARIO;
    public string num_identificaion_propietario { set { NUM_IDENTIFICAION_PROPIETARIO = max_len(value, 16); } get { return NUM_IDENTIFICAION_PROPIETARIO; } }

    private string NOMBRE_PROPIETARIO;
    public string nombre_propietario { set { NOMBRE_PROPIETARIO = max_len(value,200);  } get { return NOMBRE_PROPIETARIO; } }

    private string DIRECCION_PROPIETARIO;
    public string direccion_propietario { set { DIRECCION_PROPIETARIO = max_len(value, 200); } get { return DIRECCION_PROPIETARIO; } }

    private string CODIGO_CIUDAD;
    /// <summary>
    /// Only three characters are kept, so 12345 is stored as 123.
    /// </summary>
    public string codigo_ciudad { set { CODIGO_CIUDAD = max_len(value, 3); } get { return CODIGO_CIUDAD; } }

    private string CODIGO_DEPARTAMENTO;
    public string codigo_departamento { set { CODIGO_DEPARTAMENTO = max_len(value, 3); } get { return CODIGO_DEPARTAMENTO; } }

    private string PLACA_VEHICULO;
    public string placa_vehiculo { set { PLACA_VEHICULO = max_len(value,10); } get { return PLACA_VEHICULO; } }

    private string NUM_MOTOR;
    public string num_motor { set { NUM_MOTOR = max_len(value, 30); } get { return NUM_MOTOR; } }

    private string NUM_CHASIS;
    public string num_chasis { set { NUM_CHASIS = max_len(value, 30); } get { return NUM_CHASIS; } }

    private string VIN_VEHICULO;
    public string vin_vehiculo { set { VIN_VEHICULO = max_len(value, 17); } get { return VIN_VEHICULO; } }

    private int TIPO_VEHICULO;
    /// <summary>
    /// Both tipo_vehiculo and tipo_servicio clamp to 0 through 99.
    /// </summary>
    public int tipo_vehiculo { set { TIPO_VEHICULO = min_max_value(value, 0, 99); } get { return TIPO_VEHICULO; } }

    private int TIPO_SERVICIO;
    public int tipo_servicio { set { TIPO_SERVICIO = min_max_value(value, 0, 99); } get { return TIPO_SERVICIO; } }

    private int CILINDRAJE;
    public int cilindraje { set { CILINDRAJE = min_max_value(value, 0, 99999); } get { return CILINDRAJE; } }

    private float CAPACIDAD_TONELADAS;
    /// <summary>
    /// Unlike the limited fields around it, this field, num_pasajeros and pais_matricula_vehiculo
    /// store any value as given.
    /// </summary>
    public float capacidad_toneladas { set { CAPACIDAD_TONELADAS = value; } get { return CAPACIDAD_TONELADAS; } }

    private int NUM_PASAJEROS;
    public int num_pasajeros { set { NUM_PASAJEROS = value;  } get { return NUM_PASAJEROS; } }

    private string PAIS_MATRICULA_VEHICULO;
    public string pais_matricula_vehiculo { set { PAIS_MATRICULA_VEHICULO = value; } get { return PAIS_MATRICULA_VEHICULO; } }

    private string ADICIONAL_1;
    public string adicional_1 { set { ADICIONAL_1 = max_len(value, 50); } get { return ADICIONAL_1; } }

    private string ADICIONAL_2;
    public string adicional_2 { set { ADICIONAL_2 = max_len(value, 50); } get { return ADICIONAL_2; } }

    private string ADICIONAL_3;
    public string adicional_3 { set { ADICIONAL_3 = max_len(value, 50); } get { return ADICIONAL_3; } }
}
