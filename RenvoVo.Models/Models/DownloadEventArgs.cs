/*
 * Event arguments with one flag, set by the constructor, telling whether a file was saved.
 */
using System;

namespace RenvoVo.Models.Models
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;

        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
