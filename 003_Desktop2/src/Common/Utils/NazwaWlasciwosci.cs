using System.Dynamic;

namespace Desktop2.Common.Utils {
    /// <summary>
    /// Learns which property a lambda of the form x => x.Property names: the lambda is called with
    /// this object as x, which notes the name of the (last) member read from it.
    /// </summary>
    public class NazwaWlasciwosci : DynamicObject {
        public string Nazwa { get; private set; }

        public static string Z(System.Func<dynamic, object> wlasciwosc) {
            var rejestrator = new NazwaWlasciwosci();
            wlasciwosc(rejestrator);
            return rejestrator.Nazwa;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result) {
            Nazwa = binder.Name;
            result = this;
            return true;
        }
    }
}
