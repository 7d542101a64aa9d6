/*
 * Gathers dialog names as static strings, of the kind stored in GrupoOpcion.NombreObjeto and taken
 * as nombreObjeto by the IPermissionService checks.
 */
namespace Rendara.XamarinPermissionServiceBase {
    public class NombreDialogoPermiso {
        public NombreDialogoPermiso() {

        }
        public static string DlgNotasVenta = "NotasVenta";
        public static string DlgCuenta = "Cuenta";
        public static string DlgPedidoVenta = "Pedido";
        public static string DlgPedidoCompra = "PedidoCompra";
        public static string DlgProducto = "ProductosServicio";
        public static string DlgNotaCompra = "NotaCompra";

    }
}
