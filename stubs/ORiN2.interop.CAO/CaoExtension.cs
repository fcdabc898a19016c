// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
namespace ORiN2.interop.CAO
{
    public class CaoExtension : CaoObject
    {
        internal CaoExtension(string name) : base(name)
        {
            Variables = new CaoVariables(this);
        }

        public CaoVariables Variables { get; }

        public string[] get_VariableNames(string option) { return Variables.Names(); }
    }
}
