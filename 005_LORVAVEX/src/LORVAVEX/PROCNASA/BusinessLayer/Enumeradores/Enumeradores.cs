// Espacio de nombres de las enumeraciones del marco. CLS_RequestManager lo importa, pero ninguno de los archivos en
// la compilación usa una de sus enumeraciones: basta con que exista.
namespace LORVAVEX.PROCNASA.BusinessLayer.Enumeradores
{
}
