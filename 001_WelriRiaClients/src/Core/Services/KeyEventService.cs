namespace WelriRia.Clients.Core.Services
{
    /// <summary>
    /// The platform head's key-event service. A head that has one passes it to
    /// App(KeyEventService), which keeps it in myKeyEventService.
    /// </summary>
    public class KeyEventService
    {
        public static KeyEventService myKeyEventService;
    }
}
