// Stand-in for the DevExpress data library (not served by any registry): DevExpress.Data types
// that the program's grid columns use.
namespace DevExpress.Data
{
    /// <summary>Rodzaj kolumny: związana z polem źródła (Bound) albo niezwiązana danego typu.</summary>
    public enum UnboundColumnType
    {
        Bound,
        Integer,
        Decimal,
        DateTime,
        String,
        Object,
    }
}
