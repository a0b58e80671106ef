namespace UAV
{
    /// <summary>
    /// The firmware update dialog for the RTK/PPK module: UpdateFirmwareDialog with CheckRTKVersion set.
    /// </summary>
    public class UpdatePPKRTKFirmwareDialog : UpdateFirmwareDialog
    {
        public UpdatePPKRTKFirmwareDialog()
        {
            CheckRTKVersion = true;
        }
    }
}
