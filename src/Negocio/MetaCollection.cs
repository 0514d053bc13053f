/*
 * A List of Meta with no added members.
 */
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class MetaCollection : List<Meta>
    {
    }
}
