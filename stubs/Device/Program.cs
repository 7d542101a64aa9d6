namespace DeviceStub
{
    // Placeholder: H7 writes the device's console program here.
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
