/*
 * Binds a list to a grid and refreshes the grid on demand.
 */
using System.Collections;
using System.Windows.Forms;

namespace Obsalin
{
    public class ToolLogService
    {
        private readonly DataGridView Grid;
        public IList Datas { get; set; }

        public ToolLogService(DataGridView grid, IList datas)
        {
            Grid = grid;
            Datas = datas;
        }

        /// <summary>
        /// Write-only: true rebinds the grid to Datas so changes to a plain IList appear, and false
        /// does nothing. Clearing to null first forces a rebuild even when Datas is the same
        /// object.
        /// </summary>
        public bool AdaPerubahan
        {
            set
            {
                if (!value) return;
                Grid.DataSource = null;
                Grid.DataSource = Datas;
            }
        }
    }
}
