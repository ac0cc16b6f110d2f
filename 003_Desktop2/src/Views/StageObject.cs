/*
 * Plain data class holding only a name, with no behaviour.
 */
namespace Desktop2.Views
{
      public class StageObject
    {
        public string Name { get; set; }
    }
}
