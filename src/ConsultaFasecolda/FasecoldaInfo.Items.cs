/*
 * Turns a JSON array of vehicle guide entries into database rows: each entry becomes one guide
 * record, and its nested model/value array becomes child model records linked to it. Each record
 * is stamped with the caller's row group, the current schedule and the processing date. Failures
 * are logged with the schedule id and the entry id, and only the failing entry or model is
 * dropped, so one bad record never stops the batch. The method returns the highest model number
 * seen across the batch.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Lib;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ConsultaFasecolda
{
    public partial class FasecoldaInfo
    {
        /// <summary>
        /// Returns the largest _Model among model rows built from the whole array, or 0 when none
        /// were built. Every row written in this call shares row_group and date_process, so the
        /// caller can treat the batch as one group.
        /// </summary>
        private int ProcessItems(JArray items, string row_group, DateTime date_process)
        {
            // The per-batch count is written only in debug mode; error logging below always runs.
            if (MainController.DebugMode)
                MainController.WriteLog("FasecoldaInfo::ProcessItems()",
                                        $"[{schedule._ID}] Procesando {items.Count} items.");
            // Accumulates across all items, not per item, so the result covers the whole array.
            var max_model = 0;
            // Each element is read through dynamic, so every item.x access is resolved at run time
            // and a bad property or conversion surfaces as an exception inside the try below.
            foreach (dynamic item in items)
            {
                // Declared outside the try so the save, the model loop and the error logs after it
                // can still use the built record.
                TFasecoldaCambiosGuia item_guia = null;
                // A fresh list per item keeps one item's model rows from being saved again with
                // the next item.
                var list_guiaModelo = new List<TFasecoldaCambiosGuiaModelo>();
                try
                {
                    // New guide rows start in the Pending state; the many _Field_ values are
                    // copied one to one from the JSON properties of the same name.
                    item_guia = new TFasecoldaCambiosGuia
                    {
                        _RowGroup = row_group,
                        _ID_FasecoldaSchedule = schedule._ID,
                        _ProcState = (int)ProcState.Pending,
                        _DCreated = date_process,

                        _Field_id = item.id,
                        _Field_ejes = item.ejes,
                        _Field_consecutivo = item.consecutivo,
                        _Field_codigo = item.codigo,
                        _Field_cilindraje = item.cilindraje,
                        _Field_importadoMostrar = item.importadoMostrar,
                        _Field_peso = item.peso,
                        _Field_pesoCategoria = item.pesoCategoria,
                        _Field_potencia = item.potencia,
                        _Field_capacidadPasajeros = item.capacidadPasajeros,
                        _Field_capacidadCarga = item.capacidadCarga,
                        _Field_puertas = item.puertas,
                        _Field_aireAcondicionadoMostrar = item.aireAcondicionadoMostrar,
                        _Field_tipoAireAcondicionado = item.tipoAireAcondicionado,
                        _Field_novedad = item.novedad,
                        _Field_observacion = item.observacion,
                        _Field_bcpp = item.bcpp,
                        _Field_camaraReversaMostrar = item.camaraReversaMostrar,
                        _Field_exploradorasMostrar = item.exploradorasMostrar,
                        _Field_sensoresMostrar = item.sensoresMostrar,
                        _Field_sistemaAlimentacion = item.sistemaAlimentacion,
                        _Field_sunroofMostrar = item.sunroofMostrar,
                        _Field_suspensiontrasera = item.suspensiontrasera,
                        _Field_tacometro = item.tacometro,
                        _Field_tipoDireccion = item.tipoDireccion,
                        _Field_tipoFaros = item.tipoFaros,
                        _Field_traccion = item.traccion,
                        _Field_absMostrar = item.absMostrar,
                        _Field_sillasElectricas = item.sillasElectricas,
                        _Field_vidriosElectricos = item.vidriosElectricos,
                        _Field_airbags = item.airbags,
                        _Field_espejosElectricos = item.espejosElectricos,
                        _Field_tapiceriaCueroMostrar = item.tapiceriaCueroMostrar,
                        _Field_largo = item.largo,
                        _Field_segmentoTamaño = item.segmentoTamaño,
                        _Field_segmentoCilindraje = item.segmentoCilindraje,
                        _Field_grupoActualizacion = item.grupoActualizacion,
                        _Field_homoloCodigo = item.homoloCodigo,
                        _Field_um = item.um,
                        _Field_marca = item.marca,
                        _Field_clase = item.clase,
                        _Field_referenciaUno = item.referenciaUno,
                        _Field_referenciaDos = item.referenciaDos,
                        _Field_referenciaTres = item.referenciaTres,
                        _Field_nacionalidad = item.nacionalidad,
                        _Field_servicio = item.servicio,
                        _Field_combustible = item.combustible,
                        _Field_tipoCaja = item.tipoCaja,
                        _Field_transmision = item.transmision,
                        _Field_frenos = item.frenos,
                        _Field_categoria = item.categoria,
                        _Field_tipologia = item.tipologia,
                        _Field_valor = item.valor,
                        _Field_modelo = item.modelo,
                        _Field_modeloId = item.modeloId,
                        _Field_estadoVehiculo = item.estadoVehiculo,
                        _Field_codigoFoto = item.codigoFoto,
                        _Field_referenciaUnoId = item.referenciaUnoId,
                        _Field_referenciaDosId = item.referenciaDosId,
                        _Field_referenciaTresId = item.referenciaTresId,
                        _Field_marcaId = item.marcaId,
                        _Field_claseId = item.claseId,
                        _Field_combustibleId = item.combustibleId,
                        _Field_nacionalidadId = item.nacionalidadId,
                        _Field_categoriaId = item.categoriaId,
                        _Field_servicioId = item.servicioId,
                        _Field_frenosId = item.frenosId,
                        _Field_tipoCajaId = item.tipoCajaId,
                        _Field_tipologiaId = item.tipologiaId,
                        _Field_transmisionId = item.transmisionId,
                        _Field_fechaModificacion = item.fechaModificacion,
                        _Field_fechaRegistro = item.fechaRegistro,
                        _Field_usuarioCreacion = item.usuarioCreacion,
                        _Field_usuarioModificacion = item.usuarioModificacion,
                        _Field_estadoId = item.estadoId,
                        _Field_valorUM = item.valorUM
                    };
                }
                catch (Exception ex)
                {
                    // Only the raw JSON id is logged here, since item_guia was never built and has
                    // no fields to read.
                    MainController.WriteLog("FasecoldaInfo.ProcessItems()",
                                            "Error al obtener o convertir datos para item Guia",
                                            true,
                                            new Dictionary<string, string>
                                            {
                                                { "id_schedule", schedule._ID.ToString() },
                                                { "id", Convert.ToString((object)item.id) },
                                                { "exception", ex.Message }
                                            });
                    // Skipping here means the entry gets neither a guide row nor model rows.
                    continue;
                }

                // The save has to come before the model rows are built, because each model row
                // copies item_guia._ID as its link to the guide row.
                try
                {
                    // A failed save leaves this entry's models unread, so no model row can point
                    // at an unsaved guide.
                    item_guia.Save();
                }
                catch (Exception ex)
                {
                    // Unlike the conversion error, the record exists here, so the log reads the id
                    // from its fields.
                    MainController.WriteLog("FasecoldaInfo.ProcessItems()",
                                            $"[{schedule._ID}] Error al guardar item Guia",
                                            true,
                                            new Dictionary<string, string>
                                            {
                                                { "id_schedule", item_guia._ID_FasecoldaSchedule.ToString() },
                                                { "id", item_guia._Field_id.ToString() },
                                                { "exception", ex.Message }
                                            });
                    // Moves on to the next entry without touching valorModelo.
                    continue;
                }

                // valorModelo is read dynamically outside any try; an item without the array
                // keeps its guide row, has no model rows, and the batch goes on.
                foreach (var model in item.valorModelo ?? new JArray())
                {
                    // Read before the try so the catch below can log which model text failed.
                    string modelo = model.modelo;
                    // Any failure while building one model row drops only that row; the other
                    // models of the same entry are still collected.
                    try
                    {
                        // _Model holds the result of parsing the modelo text with TypeTools.Parse,
                        // while _modelo keeps the original text.
                        var item_modelo = new TFasecoldaCambiosGuiaModelo
                        {
                            _ID_FasecoldaCambiosGuia = item_guia._ID,
                            _DCreated = date_process,
                            _RowGroup = row_group,

                            _Model = TypeTools.Parse(modelo, 1900, null),
                            _valorModeloId = model.valorModeloId,
                            _codigoId = model.codigoId,
                            _modelo = modelo,
                            _valor = model.valor,
                            _estado = ((string)model.estado).ToUpper().Trim(),
                            _modeloId = model.modeloId,
                            _estadoId = model.estadoId
                        };

                        // Only rows that built without error count toward the maximum; for
                        // example, models parsed as 2019 and 2021 across two entries leave
                        // max_model at 2021.
                        if (max_model < item_modelo._Model) max_model = item_modelo._Model;

                        // Rows are collected rather than saved one by one so that each entry's
                        // models go to the database in a single bulk call.
                        list_guiaModelo.Add(item: item_modelo);
                    }
                    catch (Exception ex)
                    {
                        // The log carries the parent entry id and the raw model text so the
                        // failing row can be found in the source data.
                        MainController.WriteLog("FasecoldaInfo.ProcessItems()",
                                                "Error al obtener o convertir datos para item Modelo",
                                                true,
                                                new Dictionary<string, string>
                                                {
                                                    { "id_schedule", item_guia._ID_FasecoldaSchedule.ToString() },
                                                    { "idGuia", item_guia._Field_id.ToString() },
                                                    { "Model", modelo.ToString() },
                                                    { "exception", ex.Message }
                                                });
                    }
                }

                //Insertar valorModelo secundario
                if (list_guiaModelo.Count <= 0) continue;

                // Reached only when at least one model row was built for this entry.
                try
                {
                    // The list of model rows is assigned to a TableBase[] through array
                    // covariance, which is the type the bulk save takes.
                    TableBase[] arrModeloItem = list_guiaModelo.ToArray();
                    // All model rows of one entry go to the database in one call.
                    TableBase.SaveNew_Massive(Data: arrModeloItem);
                }
                catch (Exception ex)
                {
                    // The guide row is already saved at this point and stays saved; max_model also
                    // still includes these models, because it was updated before this save ran.
                    MainController.WriteLog("FasecoldaInfo.ProcessItems()",
                                            $"[{schedule._ID}] Error al guardar Modelos de Guia",
                                            true,
                                            new Dictionary<string, string>
                                            {
                                                { "id_schedule", item_guia._ID_FasecoldaSchedule.ToString() },
                                                { "id", item_guia._Field_id.ToString() },
                                                { "count", list_guiaModelo.Count.ToString() },
                                                { "exception", ex.Message }
                                            });
                }
            }
            // Returns 0 if every item failed or no entry carried a usable model.
            return max_model;
        }
    }
}
