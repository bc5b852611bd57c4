namespace ConsultaFasecolda
{
    /// <summary>
    /// Estado de proceso de una fila de FasecoldaCambiosGuia: pendiente al guardarse; luego 1 preparada para
    /// OSIRIS, 2 guardada en OSIRIS, 3 error al guardar en OSIRIS.
    /// </summary>
    public enum ProcState
    {
        Pending = 0
    }
}
