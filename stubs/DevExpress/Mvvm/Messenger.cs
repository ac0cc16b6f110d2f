// Stand-in for the DevExpress MVVM framework (DevExpress.Mvvm): the messenger, written for
// Desktop2 from its callers. Not DevExpress code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm {
    public interface IMessenger {
        void Register<TMessage>(object recipient, Action<TMessage> action);
        void Register<TMessage>(object recipient, object token, Action<TMessage> action);
        void Register<TMessage>(object recipient, object token, bool receiveInheritedMessages, Action<TMessage> action);
        void Send<TMessage>(TMessage message);
        void Send<TMessage>(TMessage message, object token);
        void Send<TMessage>(TMessage message, Type messageTargetType, object token);
        void Unregister(object recipient);
    }

    /// <summary>
    /// Delivers a message to the actions registered for its type (or a base type, when the
    /// registration asks for inherited messages) and for the same token (null with null), of
    /// recipients of messageTargetType (any recipient when it is null). A
    /// recipient is held weakly: once it is collected, its actions are gone too.
    /// </summary>
    public class Messenger : IMessenger {
        class Rejestracja {
            public Type TypKomunikatu;
            public object Token;
            public bool Dziedziczone;
            public Action<object> Akcja;
        }

        public static IMessenger Default { get; set; } = new Messenger();

        readonly object blokada = new object();
        // The actions hang off their recipient, so an action that captures its recipient does not
        // keep it alive.
        readonly ConditionalWeakTable<object, List<Rejestracja>> rejestracje = new ConditionalWeakTable<object, List<Rejestracja>>();
        readonly List<WeakReference> odbiorcy = new List<WeakReference>();

        public void Register<TMessage>(object recipient, Action<TMessage> action) {
            Register(recipient, null, false, action);
        }
        public void Register<TMessage>(object recipient, object token, Action<TMessage> action) {
            Register(recipient, token, false, action);
        }
        public void Register<TMessage>(object recipient, object token, bool receiveInheritedMessages, Action<TMessage> action) {
            if(recipient == null)
                throw new ArgumentNullException(nameof(recipient));
            if(action == null)
                throw new ArgumentNullException(nameof(action));
            lock(blokada) {
                if(!rejestracje.TryGetValue(recipient, out List<Rejestracja> lista)) {
                    lista = new List<Rejestracja>();
                    rejestracje.Add(recipient, lista);
                    odbiorcy.Add(new WeakReference(recipient));
                }
                lista.Add(new Rejestracja { TypKomunikatu = typeof(TMessage), Token = token, Dziedziczone = receiveInheritedMessages, Akcja = m => action((TMessage)m) });
            }
        }

        public void Send<TMessage>(TMessage message) {
            Send(message, null, null);
        }
        public void Send<TMessage>(TMessage message, object token) {
            Send(message, null, token);
        }
        public void Send<TMessage>(TMessage message, Type messageTargetType, object token) {
            Type typ = message?.GetType() ?? typeof(TMessage);
            var doWykonania = new List<Action<object>>();
            lock(blokada) {
                odbiorcy.RemoveAll(x => !x.IsAlive);
                foreach(WeakReference odbiorca in odbiorcy) {
                    object cel = odbiorca.Target;
                    if(cel == null || (messageTargetType != null && !messageTargetType.IsInstanceOfType(cel)) || !rejestracje.TryGetValue(cel, out List<Rejestracja> lista))
                        continue;
                    doWykonania.AddRange(lista
                        .Where(x => Equals(x.Token, token) && (x.TypKomunikatu == typ || (x.Dziedziczone && x.TypKomunikatu.IsAssignableFrom(typ))))
                        .Select(x => x.Akcja));
                }
            }
            // Run outside the lock: an action may register, unregister or send in turn.
            foreach(Action<object> akcja in doWykonania)
                akcja(message);
        }

        public void Unregister(object recipient) {
            lock(blokada) {
                rejestracje.Remove(recipient);
                odbiorcy.RemoveAll(x => x.Target == recipient);
            }
        }
    }

    public static class MessengerExtensions {
        public static void Register<TMessage>(this IMessenger messenger, object recipient, Action<TMessage> action) {
            messenger.Register(recipient, null, false, action);
        }
        public static void Send<TMessage>(this IMessenger messenger, TMessage message, object token) {
            messenger.Send(message, null, token);
        }
    }
}
