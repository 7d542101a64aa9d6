// The device's console: launches the app, then prints the screen after each command read from
// the standard input (see Dispositivo.Ayuda). Argument: the device's data folder (default: "datos"
// beside the program).
using System;
using System.IO;

namespace DeviceStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine(Dispositivo.Ayuda);
            Dispositivo.Encender(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "datos"));
            bool encendida = true;
            while (encendida)
            {
                Console.Write(Dispositivo.Pantalla() + "> ");
                string linea = Console.ReadLine();
                try
                {
                    encendida = linea != null && Dispositivo.Ejecutar(linea);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                }
            }
            Console.WriteLine();
        }
    }
}
