/*
 * Time allowance tied to an email sensor group by name; the group itself is fetched from
 * EmailSensorGroupRepository on first read.
 */
using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    public class EmailSensorGroupEmailTimeAllowance : EmailTimeAllowance
    {
        private EmailSensorGroup group;

        public int EmailSensorGroupEmailTimeAllowanceID { get; set; }
        public string EmailSensorGroupName { get; set; }

        public EmailSensorGroup EmailSensorGroup
        {
            get
            {
                // There is no setter, so once loaded the group is kept even if
                // EmailSensorGroupName later changes.
                if (this.group == null)
                {
                    var repository = new EmailSensorGroupRepository();
                    this.group = repository.GetGroup(this.EmailSensorGroupName);
                }
                return this.group;
            }
        }
    }    
}
