using System;
using System.Data;

namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Configuración de ServerZero como DataSet tipado: tabla Task (Key, TaskType) y tabla TaskGroup
    /// (TaskListKey, TaskKey), que relaciona cada lista de tareas con las tareas que la forman.
    /// </summary>
    [Serializable]
    public class DS_Configuration : DataSet
    {
        public DS_Configuration()
        {
            this.DataSetName = "DS_Configuration";
            DataTable task = new DataTable("Task");
            task.Columns.Add("Key", typeof(string));
            task.Columns.Add("TaskType", typeof(string));
            this.Tables.Add(task);
            this.Tables.Add(new TaskGroupDataTable());
        }

        #region Tables
        public DataTable Task
        {
            get { return this.Tables["Task"]; }
        }

        public TaskGroupDataTable TaskGroup
        {
            get { return (TaskGroupDataTable)this.Tables["TaskGroup"]; }
        }
        #endregion

        /// <summary>
        /// Tabla tipada: Select devuelve un arreglo de TaskGroupRow.
        /// </summary>
        public class TaskGroupDataTable : DataTable
        {
            public TaskGroupDataTable() : base("TaskGroup")
            {
                this.Columns.Add("TaskListKey", typeof(string));
                this.Columns.Add("TaskKey", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(TaskGroupRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TaskGroupRow(builder);
            }
        }

        public class TaskGroupRow : DataRow
        {
            internal TaskGroupRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TaskKey
            {
                get { return this["TaskKey"] as string; }
            }
        }
    }
}
