/*
 * Wraps one Dokument given at construction; outside code cannot reassign it.
 */
using FakturaData;

namespace Desktop2.ViewModels
{
    public class AddKPMessage
    {
        public AddKPMessage(Dokument dok)
        {
            this.Dokument = dok;
        }
        public Dokument Dokument { get; private set; }
    }
}
