// Stand-in for Mono.Android's Java.Lang bindings (not served here): the base object of every bound
// Android type and the Java string the notification channel takes as its name.
namespace Java.Lang
{
    public class Object
    {
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _valor;

        public String(string valor)
        {
            _valor = valor;
        }

        public override string ToString() => _valor;
    }
}
