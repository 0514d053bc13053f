/*
 * Stand-in for the app's REST server encuestasrv (not part of this project), written from its
 * callers in src/. The 49 calls of Negocio/Service.cs, each working on the in-memory data:
 * body read leniently (Ent/Texto/Fecha), answer built with the app's property names (O),
 * refusals as null, -1 or false. All run under the server's lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace EncuestaSrv
{
    public partial class ServidorEncuestas
    {
        void RegistrarLlamadas()
        {
            var r = llamadas;

            // ---- personas, empresas, sesión ----
            r["login/validarCredenciales"] = c =>
            {
                var p = PersonaPorRut(Ent(c, "rut"));
                if (p == null || !string.Equals(p.dv, Texto(c, "dv")?.Trim(), StringComparison.OrdinalIgnoreCase)
                    || !string.Equals(p.clave, Texto(c, "clave")?.Trim(), StringComparison.OrdinalIgnoreCase)) return null;
                string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                tokens[token] = p.rut;
                var j = JPersona(p);
                j["tokenSesion"] = token;
                j["tokenMovil"] = p.tokenMovil ?? "";
                return j;
            };
            r["login/validarSesion"] = c =>
            {
                string token = Texto(c, "tokenSesion") ?? "";
                return tokens.TryGetValue(token, out int rut) && rut == Ent(c, "user") && ContratoDe(rut, Ent(c, "idEmpresa")) != null;
            };
            r["insertar/insertTokenMovilRut"] = c =>
            {
                var p = PersonaPorRut(Ent(c, "rut"));
                if (p == null) return false;
                p.tokenMovil = Texto(c, "tokenMovil");
                return true;
            };
            r["buscarById/empresasByRutPersona"] = c =>
            {
                int rut = Ent(c, "rut");
                var ids = d.contratos.Where(x => x.rut == rut).Select(x => x.idEmpresa).ToHashSet();
                return new JArray(d.empresas.Where(e => ids.Contains(e.id)).Select(JEmpresa));
            };
            r["buscarById/empresaById"] = c => d.empresas.FirstOrDefault(e => e.id == Ent(c, "id")) is Empresa e ? JEmpresa(e) : null;
            r["buscar/perfilPersonaEmpresa"] = c =>
            {
                var k = ContratoDe(Ent(c, "rut"), Ent(c, "idEmpresa"));
                return k == null ? null : O("idPerfil", k.idPerfil, "nombre", Nombre(d.perfiles, k.idPerfil));
            };
            r["buscarById/personaByRut"] = c => PersonaPorRut(Ent(c, "rut")) is Persona p ? JPersona(p) : null;
            r["buscarById/personaByNombre"] = c =>
            {
                int emp = Ent(c, "idEmpresa");
                string b = (Texto(c, "busqueda") ?? "").Trim();
                return new JArray(PersonasDeEmpresa(emp)
                    .Where(p => $"{p.nombres} {p.apPaterno} {p.apMaterno}".Contains(b, StringComparison.OrdinalIgnoreCase)).Select(JPersona));
            };
            r["buscar/personasCentroCosto"] = c => new JArray(Subordinados(Ent(c, "rut"), Ent(c, "idEmpresa")).Select(JPersona));
            r["buscar/personaSuperiores"] = c => new JArray(Superiores(Ent(c, "rut"), Ent(c, "idEmpresa")).Select(JPersona));
            r["buscar/obtenerCentrosCostoEmpresa"] = c => new JArray(d.centrosCosto.Where(x => x.idEmpresa == Ent(c, "id")).Select(JCentro));

            // ---- objetivos ----
            r["buscar/tipoObjetivosEmpresa"] = c =>
                new JArray(d.tiposObjetivo.Where(t => t.idEmpresa == Ent(c, "id")).OrderBy(t => t.idTipoObjetivo).Select(JTipoObjetivo));
            r["buscarAll/unidadesMedidaAll"] = c => new JArray(d.unidadesMedida.Select(JUnidad));
            r["buscarAll/tipoRecursoAll"] = c => new JArray(d.tiposRecurso.Select(JTipoRecurso));
            r["insertar/insertObjetivo"] = c =>
            {
                int emp = Ent(c, "empresa.id"), tipo = Ent(c, "tipoObjetivo.idTipoObjetivo");
                string nombre = Texto(c, "nombre");
                if (string.IsNullOrWhiteSpace(nombre) || !d.tiposObjetivo.Any(t => t.idEmpresa == emp && t.idTipoObjetivo == tipo)) return -1;
                var o = new Objetivo
                {
                    idObjetivo = d.objetivos.Select(x => x.idObjetivo).DefaultIfEmpty().Max() + 1, idEmpresa = emp, idTipoObjetivo = tipo,
                    rutCreador = Ent(c, "persona.rut"), nombre = nombre.Trim(), descripcion = Texto(c, "descripcion") ?? "",
                    condicion = Texto(c, "condicion") ?? "", fechaCreacion = Fecha(c, "fechaCreacion") ?? DateTime.Now, fechaTermino = Fecha(c, "fechaTermino"),
                };
                d.objetivos.Add(o);
                return o.idObjetivo;
            };
            r["insertar/insertInvolucradosObjetivo"] = c =>
            {
                var lista = Lista(c).ToList();
                if (lista.Any(x => ObjetivoPorId(Ent(x, "id.idObjetivoPersona")) == null)) return -1;
                foreach (var x in lista)
                {
                    int id = Ent(x, "id.idObjetivoPersona"), rut = Ent(x, "id.rutInvolucradoObjetivo"), estado = Ent(x, "estadoObjetivo.idEstadoObjetivo");
                    if (!d.estadosObjetivo.Any(e => e.id == estado)) estado = 1;
                    var op = Asignado(id, rut);
                    if (op == null) d.objetivosPersona.Add(new ObjetivoPersona { idObjetivo = id, rut = rut, idEstadoObjetivo = estado });
                    else op.idEstadoObjetivo = estado;
                }
                return 0;
            };
            r["insertar/insertListaMetas"] = c =>
            {
                var lista = Lista(c).ToList();
                if (lista.Any(x => !d.unidadesMedida.Any(u => u.id == Ent(x, "unidadMedida.idUnidadMedida"))
                                   || Asignado(Ent(x, "objetivoPersona.id.idObjetivoPersona"), Ent(x, "objetivoPersona.id.rutInvolucradoObjetivo")) == null)) return -1;
                int ultimo = 0;
                foreach (var x in lista)
                {
                    var m = new Meta
                    {
                        idMeta = d.metas.Select(y => y.idMeta).DefaultIfEmpty().Max() + 1, idUnidadMedida = Ent(x, "unidadMedida.idUnidadMedida"),
                        idObjetivo = Ent(x, "objetivoPersona.id.idObjetivoPersona"), rut = Ent(x, "objetivoPersona.id.rutInvolucradoObjetivo"),
                        cantidadObjetivo = Largo(x, "cantidadObjetivo"),
                    };
                    d.metas.Add(m);
                    ultimo = m.idMeta;
                }
                return ultimo;
            };
            r["buscar/objetivosPersonaEmpresa"] = c =>
            {
                int rut = Ent(c, "rut"), emp = Ent(c, "idEmpresa");
                return new JArray(d.objetivos.Where(o => o.idEmpresa == emp && Asignado(o.idObjetivo, rut) != null).Select(JObjetivo));
            };
            r["buscar/objetivoPersonaEstado"] = c => Asignado(Ent(c, "id.idObjetivoPersona"), Ent(c, "id.rutInvolucradoObjetivo")) is ObjetivoPersona op ? JObjetivoPersona(op) : null;
            r["buscarById/metasByIdObjetivoPersona"] = c =>
            {
                int id = Ent(c, "id.idObjetivoPersona"), rut = Ent(c, "id.rutInvolucradoObjetivo");
                return new JArray(d.metas.Where(m => m.idObjetivo == id && m.rut == rut).Select(JMeta));
            };
            r["actualizar/actualizarEstadoObjetivo"] = c =>
            {
                var op = Asignado(Ent(c, "id.idObjetivoPersona"), Ent(c, "id.rutInvolucradoObjetivo"));
                int estado = Ent(c, "estadoObjetivo.idEstadoObjetivo");
                if (op == null || !d.estadosObjetivo.Any(e => e.id == estado)) return false;
                op.idEstadoObjetivo = estado;
                return true;
            };
            r["insertar/insertObjecionObjetivoPersona"] = c =>
            {
                var op = Asignado(Ent(c, "objetivoPersona.id.idObjetivoPersona"), Ent(c, "objetivoPersona.id.rutInvolucradoObjetivo"));
                string texto = Texto(c, "descripcion");
                if (op == null || string.IsNullOrWhiteSpace(texto)) return false;
                d.objeciones.Add(new Objecion { idObjecion = d.objeciones.Select(x => x.idObjecion).DefaultIfEmpty().Max() + 1, idObjetivo = op.idObjetivo, rut = op.rut, descripcion = texto });
                op.idEstadoObjetivo = 4;
                return true;
            };
            r["actualizar/actualizarMetas"] = c =>
            {
                var lista = Lista(c).ToList();
                if (lista.Any(x => !d.metas.Any(m => m.idMeta == Ent(x, "idMeta")))) return false;
                foreach (var x in lista) d.metas.First(m => m.idMeta == Ent(x, "idMeta")).cantidadLograda = Largo(x, "cantidadLograda");
                return true;
            };
            r["buscar/objetivosMetaLogroPersonasCentrocosto"] = c =>
            {
                int emp = Ent(c, "idEmpresa");
                var filas = from s in Subordinados(Ent(c, "rut"), emp)
                            from m in d.metas.Where(m => m.rut == s.rut)
                            let o = ObjetivoPorId(m.idObjetivo)
                            where o != null && o.idEmpresa == emp
                            select O("nombreObjetivo", o.nombre, "idObjetivo", o.idObjetivo, "metaObjetivo", m.cantidadObjetivo,
                                     "metaLogroObjetivo", m.cantidadLograda, "fechaTerminoObjetivo", o.fechaTermino ?? DateTime.MinValue,
                                     "rutInvolucradoObjetivo", s.rut, "nombreInvolucrado", s.nombres, "apellidoPaternoInvolucrado", s.apPaterno,
                                     "apellidoMaternoInvolucrado", s.apMaterno, "descUMedida", Nombre(d.unidadesMedida, m.idUnidadMedida));
                return new JArray(filas);
            };

            // ---- evaluaciones ----
            r["buscarById/procesoXEmpresa"] = c => new JArray(d.procesos.Where(p => p.idEmpresa == Ent(c, "idEmpresa")).Select(JProceso));
            r["buscarById/procesoXEmpresaEvaluado"] = c =>
            {
                int rut = Ent(c, "rut");
                return new JArray(d.procesos.Where(p => p.idEmpresa == Ent(c, "idEmpresa")
                    && AsignacionesProceso(p.idProceso).Any(a => a.rutEvaluado == rut)).Select(JProceso));
            };
            r["buscarById/evaluacionesByProceso"] = c => new JArray(d.evaluaciones.Where(e => e.idProceso == Ent(c, "idProceso")).Select(JEvaluacion));
            r["buscarById/evaluacionById"] = c => EvaluacionPorId(Ent(c, "idEvaluacion")) is Evaluacion e ? JEvaluacion(e) : null;
            r["buscarById/itemsByEvaluacion"] = c =>
            {
                var ids = d.preguntas.Where(p => p.idEvaluacion == Ent(c, "idEvaluacion")).Select(p => p.idItemPregunta).ToHashSet();
                return new JArray(d.items.Where(i => ids.Contains(i.id)).OrderBy(i => i.id).Select(i => O("idItemPregunta", i.id, "nombre", i.nombre)));
            };
            r["buscar/preguntasEvaluacionPersonaEmpresa"] = c => new JArray(d.preguntas
                .Where(p => p.idEvaluacion == Ent(c, "idEvaluacion") && p.idItemPregunta == Ent(c, "idItemPregunta")).Select(JPregunta));
            r["buscar/evaluacionesProcesoSinResponder"] = c => new JArray(AsignacionesProceso(Ent(c, "idProceso"))
                .Where(a => a.rutEvaluador == Ent(c, "rut") && !Respondida(a)).Select(JAsignacion));
            r["buscar/evaluacionesProcesoSinResponderEvaluado"] = c => new JArray(AsignacionesProceso(Ent(c, "idProceso"))
                .Where(a => a.rutEvaluado == Ent(c, "rut") && !Respondida(a)).Select(JAsignacion));
            r["buscar/evaluacionesProceso"] = c => AsignacionesProceso(Ent(c, "idProceso")).Count(a => a.rutEvaluador == Ent(c, "rut"));
            r["buscar/evaluacionesPersonaEmpresa"] = c =>
            {
                int rut = Ent(c, "rut"), emp = Ent(c, "idEmpresa");
                var ids = d.asignaciones.Where(a => a.rutEvaluado == rut).Select(a => a.idEvaluacion).ToHashSet();
                return new JArray(d.evaluaciones.Where(e => ids.Contains(e.idEvaluacion) && ProcesoPorId(e.idProceso)?.idEmpresa == emp).Select(JEvaluacion));
            };
            r["buscarById/ultEvaluacionPersona"] = c =>
            {
                var a = d.asignaciones.Where(x => x.rutEvaluado == Ent(c, "rut") && EvaluacionPorId(x.idEvaluacion) != null)
                    .OrderBy(x => EvaluacionPorId(x.idEvaluacion).fechaInicio).ThenBy(x => x.idEvaluacion).LastOrDefault();
                return a == null ? null : JAsignacion(a)["id"];
            };
            r["buscarById/evaluadorByEvaluacionPersona"] = c =>
            {
                int id = Ent(c, "id.idEvaluacionPersonaEvaluados"), dor = Ent(c, "id.rutEvaluadorEvaluacion"), ado = Ent(c, "id.rutEvaluadoEvaluacion");
                var a = d.asignaciones.FirstOrDefault(x => x.idEvaluacion == id && (dor == 0 || x.rutEvaluador == dor) && (ado == 0 || x.rutEvaluado == ado));
                return a != null && PersonaPorRut(a.rutEvaluador) is Persona p ? JPersona(p) : null;
            };
            r["insertar/insertarRespuestas"] = c =>
            {
                var lista = Lista(c).ToList();
                if (lista.Count == 0 || lista.Any(x => string.IsNullOrWhiteSpace(Texto(x, "valor")) || AsignacionDe(x) == null)) return -1;
                foreach (var x in lista)
                {
                    var a = AsignacionDe(x);
                    d.respuestas.Add(new Respuesta
                    {
                        idRespuesta = d.respuestas.Select(y => y.idRespuesta).DefaultIfEmpty().Max() + 1, idEvaluacion = a.idEvaluacion,
                        rutEvaluador = a.rutEvaluador, rutEvaluado = a.rutEvaluado, idPregunta = Ent(x, "pregunta.idPregunta"), valor = Texto(x, "valor").Trim(),
                    });
                }
                return 0;
            };

            // ---- compromisos ----
            r["insertar/insertCompromiso"] = c =>
            {
                string desc = Texto(c, "descripcion");
                int idEval = Ent(c, "evaluacionPersona.id.idEvaluacionPersona");
                if (string.IsNullOrWhiteSpace(desc) || EvaluacionPorId(idEval) == null) return -1;
                var k = new Compromiso
                {
                    idCompromiso = d.compromisos.Select(x => x.idCompromiso).DefaultIfEmpty().Max() + 1, rut = Ent(c, "persona.rut"), idEvaluacion = idEval,
                    rutEvaluador = Ent(c, "evaluacionPersona.id.rutEvaluador"), descripcion = desc.Trim(), fechaVencimiento = Fecha(c, "fechaVencimiento"),
                };
                d.compromisos.Add(k);
                return k.idCompromiso;
            };
            r["insertar/insertRecursoCompromiso"] = c =>
            {
                int idComp = Ent(c, "compromiso.idCompromiso"), tipo = Ent(c, "tipoRecurso.idTipoRecurso");
                if (CompromisoPorId(idComp) == null || !d.tiposRecurso.Any(t => t.id == tipo)) return -1;
                var rc = new RecursoCompromiso
                {
                    idRecursoCompromiso = d.recursosCompromiso.Select(x => x.idRecursoCompromiso).DefaultIfEmpty().Max() + 1,
                    idCompromiso = idComp, idTipoRecurso = tipo, cantidad = Ent(c, "cantidad"),
                };
                d.recursosCompromiso.Add(rc);
                return rc.idRecursoCompromiso;
            };
            r["buscar/obtenerRecursoCompromiso"] = c =>
            {
                var rc = d.recursosCompromiso.LastOrDefault(x => x.idCompromiso == Ent(c, "idCompromiso"));
                return rc == null ? null : O("idRecursoCompromiso", rc.idRecursoCompromiso, "cantidad", rc.cantidad,
                    "tipoRecurso", JTipoRecurso(d.tiposRecurso.FirstOrDefault(t => t.id == rc.idTipoRecurso) ?? new Catalogo { id = rc.idTipoRecurso, nombre = "" }));
            };
            r["insertar/insertInvolucradosCompromiso"] = c =>
            {
                var k = CompromisoPorId(Ent(c, "idCompromiso"));
                var ruts = Lista(Nodo(c, "personas")).Select(p => Ent(p, "rut")).Where(x => x != 0).ToList();
                if (k == null || ruts.Count == 0) return false;
                k.involucrados = k.involucrados.Union(ruts).ToList();
                return true;
            };
            r["buscar/compromisosInvolucradosPersonaEmpresa"] = c =>
            {
                int rut = Ent(c, "rut"), emp = Ent(c, "idEmpresa");
                return new JArray(d.compromisos.Where(k => EmpresaDeEvaluacion(k.idEvaluacion) == emp && (k.rut == rut || k.involucrados.Contains(rut))).Select(JCompromiso));
            };
            r["buscar/notificarRecursoEconomicoEmpresa"] = c =>
            {
                int emp = Ent(c, "idEmpresa");
                string nombreEmp = d.empresas.FirstOrDefault(e => e.id == emp)?.nombre;
                foreach (int rut in d.contratos.Where(k => k.idEmpresa == emp && k.isAdminRecursos == 1).Select(k => k.rut).Distinct())
                    Notificar(rut, $"Se solicitó un recurso económico para un compromiso en {nombreEmp}.");
                return true;
            };

            // ---- notificaciones y reportes ----
            r["buscar/getNotificacionesPersona"] = c => new JArray(d.notificaciones.Where(n => n.rut == Ent(c, "rut"))
                .OrderByDescending(n => n.fechaEnvio).ThenByDescending(n => n.idNotificacion)
                .Select(n => O("idNotificacion", n.idNotificacion, "fechaEnvio", n.fechaEnvio, "mensajePersonal", n.mensaje,
                               "isDestinatario", 1, "isRemitente", 0, "persona", O("rut", n.rut))));
            r["insertar/alertarSubordinados"] = c =>
            {
                int emp = Ent(c, "idEmpresa");
                var jefe = PersonaPorRut(Ent(c, "rut"));
                var subs = Subordinados(Ent(c, "rut"), emp);
                if (subs.Count == 0) return false;
                foreach (var s in subs)
                {
                    int n = d.asignaciones.Count(a => a.rutEvaluador == s.rut && !Respondida(a) && EmpresaDeEvaluacion(a.idEvaluacion) == emp);
                    Notificar(s.rut, $"{jefe?.nombres} {jefe?.apPaterno} te recuerda que tienes {n} evaluación(es) pendiente(s) por responder.");
                }
                return true;
            };
            r["insertar/notificacionParametricaPersonas"] = c =>
            {
                string texto = Texto(c, "textoNotificacion") ?? "";
                var ruts = Lista(Nodo(c, "personas")).Select(p => Ent(p, "rut")).Distinct().Where(x => PersonaPorRut(x) != null).ToList();
                foreach (int rut in ruts) Notificar(rut, texto);
                return ruts.Count > 0;
            };
            r["insertar/alertaGerencial"] = c =>
            {
                var ruts = new List<int>();
                foreach (var x in Lista(c))
                {
                    var cc = d.centrosCosto.FirstOrDefault(y => y.idCc == Ent(x, "idCc") && (Ent(x, "empresa.id") == 0 || y.idEmpresa == Ent(x, "empresa.id")));
                    if (cc == null) continue;
                    foreach (int rut in d.contratos.Where(k => k.idCc == cc.idCc && k.idEmpresa == cc.idEmpresa).Select(k => k.rut).Distinct().Except(ruts))
                    {
                        Notificar(rut, $"Alerta gerencial: el área {cc.centroCosto} tiene evaluaciones pendientes. Por favor respóndelas.");
                        ruts.Add(rut);
                    }
                }
                return ruts.Count > 0;
            };
            r["buscar/reportGestionEval"] = c =>
            {
                int emp = Ent(c, "idEmpresa"), rut = Ent(c, "rutPersona");
                if (rut == 0) rut = Ent(c, "rut");
                return new JArray(Subordinados(rut, emp).Select(s =>
                {
                    var asig = d.asignaciones.Where(a => a.rutEvaluador == s.rut && EmpresaDeEvaluacion(a.idEvaluacion) == emp).ToList();
                    return O("per", JPersona(s), "cantContestadas", asig.Count(Respondida), "cantNoContestadas", asig.Count);
                }));
            };
            r["buscar/graficoPorcCumplimientoArea"] = c =>
            {
                var cc = d.centrosCosto.FirstOrDefault(x => x.idCc == Ent(c, "CentroCosto.idCc"));
                if (cc == null) return null;
                var enArea = d.contratos.Where(k => k.idCc == cc.idCc && k.idEmpresa == cc.idEmpresa).Select(k => k.rut).ToHashSet();
                var asig = d.asignaciones.Where(a => a.idEvaluacion == Ent(c, "evaluacion.idEvaluacion") && enArea.Contains(a.rutEvaluador)).ToList();
                int hechas = asig.Count(Respondida);
                return O("cc", JCentro(cc), "cantCumplidas", hechas, "cantNoCumplidas", asig.Count,
                         "porcCumplimiento", asig.Count == 0 ? 0m : Math.Round(hechas * 100m / asig.Count, 2));
            };
        }

        // ---- consultas sobre los datos ----

        Persona PersonaPorRut(int rut) => d.personas.FirstOrDefault(p => p.rut == rut);
        Contrato ContratoDe(int rut, int emp) => d.contratos.FirstOrDefault(k => k.rut == rut && k.idEmpresa == emp);
        Objetivo ObjetivoPorId(int id) => d.objetivos.FirstOrDefault(o => o.idObjetivo == id);
        ObjetivoPersona Asignado(int idObjetivo, int rut) => d.objetivosPersona.FirstOrDefault(x => x.idObjetivo == idObjetivo && x.rut == rut);
        Evaluacion EvaluacionPorId(int id) => d.evaluaciones.FirstOrDefault(e => e.idEvaluacion == id);
        Proceso ProcesoPorId(int id) => d.procesos.FirstOrDefault(p => p.idProceso == id);
        Compromiso CompromisoPorId(int id) => d.compromisos.FirstOrDefault(k => k.idCompromiso == id);
        int EmpresaDeEvaluacion(int idEval) => ProcesoPorId(EvaluacionPorId(idEval)?.idProceso ?? 0)?.idEmpresa ?? 0;
        static string Nombre(List<Catalogo> l, int id) => l.FirstOrDefault(x => x.id == id)?.nombre ?? "";
        /// <summary>Perfiles 1 y 4 rango 1, 2 rango 2, 3 rango 3: un número mayor está más abajo.</summary>
        static int Rango(int idPerfil) => idPerfil == 2 ? 2 : idPerfil == 3 ? 3 : 1;

        IEnumerable<Asignacion> AsignacionesProceso(int idProceso) =>
            d.asignaciones.Where(a => EvaluacionPorId(a.idEvaluacion)?.idProceso == idProceso);
        bool Respondida(Asignacion a) =>
            d.respuestas.Any(x => x.idEvaluacion == a.idEvaluacion && x.rutEvaluador == a.rutEvaluador && x.rutEvaluado == a.rutEvaluado);
        Asignacion AsignacionDe(JToken respuesta) => d.asignaciones.FirstOrDefault(a =>
            a.idEvaluacion == Ent(respuesta, "evaluacionPersonaEvaluado.id.idEvaluacionPersonaEvaluados")
            && a.rutEvaluador == Ent(respuesta, "evaluacionPersonaEvaluado.id.rutEvaluadorEvaluacion")
            && a.rutEvaluado == Ent(respuesta, "evaluacionPersonaEvaluado.id.rutEvaluadoEvaluacion"));

        IEnumerable<Persona> PersonasDeEmpresa(int emp) =>
            d.contratos.Where(k => k.idEmpresa == emp).Select(k => k.rut).Distinct().Select(PersonaPorRut).Where(p => p != null);

        /// <summary>El centro de costo y los que cuelgan de él (hacia abajo) o los que están sobre él (hacia arriba).</summary>
        HashSet<int> Centros(int idCc, bool haciaAbajo)
        {
            var vistos = new HashSet<int> { idCc };
            var pend = new Queue<int>(vistos);
            while (pend.Count > 0)
            {
                int x = pend.Dequeue();
                var sig = haciaAbajo ? d.centrosCosto.Where(cc => cc.idCentroCostoSuperior == x).Select(cc => cc.idCc)
                                     : d.centrosCosto.Where(cc => cc.idCc == x && cc.idCentroCostoSuperior != 0).Select(cc => cc.idCentroCostoSuperior);
                foreach (int y in sig.ToList()) if (vistos.Add(y)) pend.Enqueue(y);
            }
            return vistos;
        }

        List<Persona> Subordinados(int rut, int emp) => Relacionados(rut, emp, true);
        List<Persona> Superiores(int rut, int emp) => Relacionados(rut, emp, false);

        List<Persona> Relacionados(int rut, int emp, bool abajo)
        {
            var yo = ContratoDe(rut, emp);
            if (yo == null) return new List<Persona>();
            var ccs = Centros(yo.idCc, abajo);
            return d.contratos.Where(k => k.idEmpresa == emp && k.rut != rut && ccs.Contains(k.idCc)
                                          && (abajo ? Rango(k.idPerfil) > Rango(yo.idPerfil) : Rango(k.idPerfil) < Rango(yo.idPerfil)))
                .Select(k => k.rut).Distinct().Select(PersonaPorRut).Where(p => p != null).ToList();
        }

        void Notificar(int rut, string mensaje) => d.notificaciones.Add(new Notificacion
        {
            idNotificacion = d.notificaciones.Select(n => n.idNotificacion).DefaultIfEmpty().Max() + 1, rut = rut, mensaje = mensaje, fechaEnvio = DateTime.Now,
        });

        // ---- respuestas con los nombres de las clases de la app ----

        static JObject JPersona(Persona p) => O("rut", p.rut, "dv", p.dv, "nombres", p.nombres, "apPaterno", p.apPaterno, "apMaterno", p.apMaterno,
            "fechaNacimiento", p.fechaNacimiento);
        static JObject JEmpresa(Empresa e) => O("id", e.id, "nombre", e.nombre, "rut", e.rut, "contacto", e.contacto, "activo", e.activo, "fechaCarga", e.fechaCarga);
        static JObject JCentro(CentroCosto cc) => O("idCc", cc.idCc, "centroCosto", cc.centroCosto, "activo", 1, "estadoExterno", 0,
            "idCentroCostoSuperior", cc.idCentroCostoSuperior, "empresa", O("id", cc.idEmpresa));
        static JObject JTipoObjetivo(TipoObjetivo t) => O("idTipoObjetivo", t.idTipoObjetivo, "nombre", t.nombre,
            "porcentajePonderacion", t.porcentajePonderacion, "gerencial", t.gerencial, "empresa", O("id", t.idEmpresa));
        static JObject JUnidad(Catalogo u) => O("idUnidadMedida", u.id, "nombre", u.nombre);
        static JObject JTipoRecurso(Catalogo t) => O("idTipoRecurso", t.id, "nombre", t.nombre);
        static JObject JAsignacion(Asignacion a) => O("id", O("idEvaluacionPersonaEvaluados", a.idEvaluacion,
            "rutEvaluadorEvaluacion", a.rutEvaluador, "rutEvaluadoEvaluacion", a.rutEvaluado));

        JObject JProceso(Proceso p) => O("idProceso", p.idProceso, "nombre", p.nombre, "fechaInicioProceso", p.fechaInicioProceso,
            "fechaTerminoProceso", p.fechaTerminoProceso, "empresa", O("id", p.idEmpresa));

        JObject JEvaluacion(Evaluacion e) => O("idEvaluacion", e.idEvaluacion, "nombre", e.nombre, "fechaInicio", e.fechaInicio, "fechaTermino", e.fechaTermino,
            "proceso", ProcesoPorId(e.idProceso) is Proceso p ? JProceso(p) : O("idProceso", e.idProceso),
            "tipoEvaluacion", O("idTipoEvaluacion", e.idTipoEvaluacion, "nombre", Nombre(d.tiposEvaluacion, e.idTipoEvaluacion)));

        JObject JPregunta(Pregunta p) => O("idPregunta", p.idPregunta, "texto", p.texto,
            "tipoPregunta", O("idTipoPregunta", p.idTipoPregunta, "nombre", Nombre(d.tiposPregunta, p.idTipoPregunta)),
            "itemPregunta", O("idItemPregunta", p.idItemPregunta, "nombre", Nombre(d.items, p.idItemPregunta)));

        JObject JObjetivo(Objetivo o)
        {
            var t = d.tiposObjetivo.FirstOrDefault(x => x.idEmpresa == o.idEmpresa && x.idTipoObjetivo == o.idTipoObjetivo);
            return O("idObjetivo", o.idObjetivo, "nombre", o.nombre, "descripcion", o.descripcion, "condicion", o.condicion,
                "fechaCreacion", o.fechaCreacion, "fechaTermino", o.fechaTermino,
                "tipoObjetivo", t != null ? JTipoObjetivo(t) : O("idTipoObjetivo", o.idTipoObjetivo),
                "persona", PersonaPorRut(o.rutCreador) is Persona p ? JPersona(p) : O("rut", o.rutCreador), "empresa", O("id", o.idEmpresa));
        }

        JObject JObjetivoPersona(ObjetivoPersona op) => O(
            "id", O("idObjetivoPersona", op.idObjetivo, "rutInvolucradoObjetivo", op.rut),
            "estadoObjetivo", O("idEstadoObjetivo", op.idEstadoObjetivo, "nombre", Nombre(d.estadosObjetivo, op.idEstadoObjetivo)),
            "persona", O("rut", op.rut),
            "objecions", d.objeciones.Where(x => x.idObjetivo == op.idObjetivo && x.rut == op.rut)
                .Select(x => O("idObjecion", x.idObjecion, "descripcion", x.descripcion)));

        JObject JMeta(Meta m) => O("idMeta", m.idMeta, "cantidadObjetivo", m.cantidadObjetivo, "cantidadLograda", m.cantidadLograda,
            "unidadMedida", O("idUnidadMedida", m.idUnidadMedida, "nombre", Nombre(d.unidadesMedida, m.idUnidadMedida)),
            "objetivoPersona", O("id", O("idObjetivoPersona", m.idObjetivo, "rutInvolucradoObjetivo", m.rut)));

        JObject JCompromiso(Compromiso k) => O("idCompromiso", k.idCompromiso, "descripcion", k.descripcion, "fechaVencimiento", k.fechaVencimiento,
            "persona", PersonaPorRut(k.rut) is Persona p ? JPersona(p) : O("rut", k.rut),
            "evaluacionPersona", O("id", O("idEvaluacionPersona", k.idEvaluacion, "rutEvaluador", k.rutEvaluador)),
            "personas", k.involucrados.Select(PersonaPorRut).Where(x => x != null).Select(JPersona));
    }
}
