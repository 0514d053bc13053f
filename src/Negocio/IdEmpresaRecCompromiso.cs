
/*
 * Pairs a company id with a single RecursoCompromiso and has no behavior.
 */
namespace ALRIREL.Negocio
{
    public class IdEmpresaRecCompromiso
    {
        public int idEmpresa { get; set; }
        public RecursoCompromiso recComp { get; set; }

    }
}
