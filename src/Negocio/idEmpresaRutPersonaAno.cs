/*
 * Carries a company id, a person's rut and a query year as plain integers.
 */
namespace ALRIREL.Negocio
{
    public class idEmpresaRutPersonaAno
    {
        public int idEmpresa { get; set; }
        public int rutPersona { get; set; }
        public int anoConsulta { get; set; }
    }
}
