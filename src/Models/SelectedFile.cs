using System;
using Plugin.FilePicker.Abstractions;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// A file the broker picked; Id ties it to its chip.
    /// </summary>
    public class SelectedFile
    {
        public FileData Source { get; set; }

        public Guid Id { get; set; }
    }
}
