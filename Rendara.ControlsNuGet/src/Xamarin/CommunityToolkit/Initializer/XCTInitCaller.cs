namespace Xamarin.CommunityToolkit.Initializer
{
    /// <summary>
    /// Contém o método necessário
    /// para chamar o método Init da estática XCT para que ela possa ser inicializada.
    /// </summary>
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
            // Calling XCT.Init makes the toolkit's static helper initialize before apps use it.
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
        }
    }
}
