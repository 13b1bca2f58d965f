CREATE PROCEDURE SP_INSERTINTO_BITACORACANCELADOS
    @user NVARCHAR(10), @RFCEmisor NVARCHAR(13), @RazonSocialEmisor NVARCHAR(300), @RFCReceptor NVARCHAR(13),
    @RazonSocialReceptor NVARCHAR(300), @TipoComprobante NVARCHAR(5), @Serie NVARCHAR(25), @Folio NVARCHAR(40),
    @UUID NVARCHAR(50), @Total DECIMAL(18, 2), @FechaEmision DATETIME, @FechaTimbrado DATETIME, @FechaCancelacion DATETIME,
    @SchedulingDocumentId INT, @Sent BIT, @OnlyInsert BIT
AS
BEGIN
    -- Sin @OnlyInsert también marca cancelados el CFDI y su metadato.
    UPDATE $gMaestraSAT$ SET CanceladoSAT = 1, FechaCancelacionSAT = @FechaCancelacion, ULTIMOUSR = @user, FHA_CAMBIO = GETDATE()
        WHERE @OnlyInsert = 0 AND UUIDSAT = @UUID AND CanceladoSAT <> 1 AND NUM_DOC > 0;
    UPDATE $gMetadatosSAT$ SET Estatus = 0, FechaCancelacion = @FechaCancelacion
        WHERE @OnlyInsert = 0 AND UUID = @UUID AND ISNULL(Estatus, 1) <> 0;
    -- Un renglón por UUID y documento programado.
    INSERT INTO BitacoraCanceladosSAT (RFCEmisor, RazonSocialEmisor, RFCReceptor, RazonSocialReceptor, TipoComprobante, Serie, Folio, UUID,
        Total, FechaEmision, FechaTimbrado, FechaCancelacion, Visto, SchedulingDocumentId, Sent, ULTIMOUSR, FHA_CAMBIO)
    SELECT @RFCEmisor, @RazonSocialEmisor, @RFCReceptor, @RazonSocialReceptor, @TipoComprobante, @Serie, @Folio, @UUID, @Total,
        @FechaEmision, @FechaTimbrado, @FechaCancelacion, 0, @SchedulingDocumentId, @Sent, @user, GETDATE()
    WHERE NOT EXISTS (SELECT 1 FROM BitacoraCanceladosSAT WHERE UUID = @UUID AND SchedulingDocumentId = @SchedulingDocumentId AND NUM_DOC > 0);
END
