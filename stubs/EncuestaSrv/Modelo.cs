/*
 * Stand-in for the app's REST server encuestasrv (not part of this project), written from its
 * callers in src/. The server's own in-memory tables, as datos.json seeds them; answers are built
 * from them with the app's property names (see Llamadas.cs).
 */
using System;
using System.Collections.Generic;

namespace EncuestaSrv
{
    public class Catalogo { public int id; public string nombre; }
    public class Empresa { public int id, activo; public string nombre, rut, contacto; public DateTime fechaCarga; }
    public class CentroCosto { public int idCc, idEmpresa, idCentroCostoSuperior; public string centroCosto; }
    public class Persona
    {
        public int rut;
        public string dv, nombres, apPaterno, apMaterno, clave, tokenMovil;
        public DateTime? fechaNacimiento;
    }
    public class Contrato { public int idContrato, rut, idEmpresa, idCc, idPerfil, isAdminRecursos; }
    public class TipoObjetivo { public int idEmpresa, idTipoObjetivo, gerencial; public string nombre; public decimal porcentajePonderacion; }
    public class Proceso { public int idProceso, idEmpresa; public string nombre; public DateTime fechaInicioProceso, fechaTerminoProceso; }
    public class Evaluacion { public int idEvaluacion, idProceso, idTipoEvaluacion; public string nombre; public DateTime fechaInicio, fechaTermino; }
    public class Pregunta { public int idPregunta, idEvaluacion, idItemPregunta, idTipoPregunta; public string texto; }
    /// <summary>EvaluacionPersonaEvaluado: quién evalúa a quién en una evaluación.</summary>
    public class Asignacion { public int idEvaluacion, rutEvaluador, rutEvaluado; }
    public class Respuesta { public int idRespuesta, idEvaluacion, rutEvaluador, rutEvaluado, idPregunta; public string valor; }
    public class Objetivo
    {
        public int idObjetivo, idEmpresa, idTipoObjetivo, rutCreador;
        public string nombre, descripcion, condicion;
        public DateTime? fechaCreacion, fechaTermino;
    }
    public class ObjetivoPersona { public int idObjetivo, rut, idEstadoObjetivo; }
    public class Meta { public int idMeta, idObjetivo, rut, idUnidadMedida; public long cantidadObjetivo, cantidadLograda; }
    public class Objecion { public int idObjecion, idObjetivo, rut; public string descripcion; }
    public class Compromiso
    {
        public int idCompromiso, rut, idEvaluacion, rutEvaluador;
        public string descripcion;
        public DateTime? fechaVencimiento;
        public List<int> involucrados = new List<int>();
    }
    public class RecursoCompromiso { public int idRecursoCompromiso, idCompromiso, idTipoRecurso, cantidad; }
    public class Notificacion { public int idNotificacion, rut; public string mensaje; public DateTime fechaEnvio; }

    public class Datos
    {
        public List<Empresa> empresas = new();
        public List<CentroCosto> centrosCosto = new();
        public List<Catalogo> perfiles = new(), estadosObjetivo = new(), unidadesMedida = new(), tiposRecurso = new(),
            tiposEvaluacion = new(), tiposPregunta = new(), items = new();
        public List<Persona> personas = new();
        public List<Contrato> contratos = new();
        public List<TipoObjetivo> tiposObjetivo = new();
        public List<Proceso> procesos = new();
        public List<Evaluacion> evaluaciones = new();
        public List<Pregunta> preguntas = new();
        public List<Asignacion> asignaciones = new();
        public List<Respuesta> respuestas = new();
        public List<Objetivo> objetivos = new();
        public List<ObjetivoPersona> objetivosPersona = new();
        public List<Meta> metas = new();
        public List<Objecion> objeciones = new();
        public List<Compromiso> compromisos = new();
        public List<RecursoCompromiso> recursosCompromiso = new();
        public List<Notificacion> notificaciones = new();
    }
}
