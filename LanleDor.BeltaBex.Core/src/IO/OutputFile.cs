/*
 * Base for outputs that write each sensor readout to a file; subclasses implement Write and can
 * move the target through the protected FilePath setter.
 */
using LanleDor.Sensors;

namespace LanleDor.BeltaBex.Core.IO
{
    public abstract class OutputFile
    {
        private string filePath;

        public abstract void Write(SensorReadout data);

        protected OutputFile(string filePath)
        {
            this.filePath = filePath;
        }

        public virtual string FilePath
        {
            get { return this.filePath; }
            protected set { this.filePath = value; }
        }
    }
}
