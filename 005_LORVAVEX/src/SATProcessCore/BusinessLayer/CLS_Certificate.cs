/*
 * Builds a SAT web-service request object from a project's PFX certificate, obtained through
 * CLS_PFX.GetOrCreatePFX, passing its file path and password.
 */
using ConnectorSATCore.BusinessLayer;

namespace SATProcessCore.BusinessLayer
{
    public class CLS_Certificate
    {
        

        public static CLS_SATWS_Peticiones CreateCertificate(string ConnectionString, string ProyectId)
        {
            var Certificate = new CLS_PFX(ConnectionString, ProyectId);
            var Certificado = Certificate.GetOrCreatePFX();
            return new CLS_SATWS_Peticiones( Certificado.FullNamePFX,Certificado.PasswordPfx,"");

        }
    }
}
