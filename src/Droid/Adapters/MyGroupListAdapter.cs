/*
 * Lists classrooms with a checkbox each and writes checkbox changes back through ClassRoomManager.
 * The constructor and update load all classrooms. GetView labels each row with grade name and
 * section, and sets the checkbox from Chosen. It also stores the classroom's ServerId in the
 * checkbox Tag. The shared click handler uses that id to fetch the classroom again and save its
 * new Chosen value.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using MelvoRo.BL;
using MelvoRo.BL.Managers;
using Android.App;

namespace MelvoRo.Droid.Adapters
{
    public class MyGroupListAdapter : BaseAdapter<ClassRoom>
    {
        protected Activity context;
        protected IList<ClassRoom> groups = new List<ClassRoom>();

        public MyGroupListAdapter(Activity context)
        {
            this.context = context;          
            groups = ClassRoomManager.GetClassRooms();
        }
        public override ClassRoom this[int position]
        {
            get { return groups[position]; }
        }
        public void update()
        {
            groups = ClassRoomManager.GetClassRooms();
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return groups.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var group = groups[position];
            View view;
            if (convertView == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.ClassRoomRow, null);
            }
            else
            {
                view = convertView;
            }

            // Grade name and section are joined by one space. For example, grade "5" and section
            // "B" show as "5 B".
            view.FindViewById<TextView>(Resource.Id.title).Text = group.GradeName + " " + group.Section;
            CheckBox ChosenChk = view.FindViewById<CheckBox>(Resource.Id.ChosenChk);
            ChosenChk.Checked = group.Chosen;
            // The Tag holds the server id rather than the position, so the handler looks the
            // record up by id and not by its place in this list.
            ChosenChk.Tag = group.ServerId;

            // Removing before adding keeps a reused checkbox at exactly one subscription. Without
            // it, each rebind would add another handler and one click would save several times.
            ChosenChk.Click -= ChosenChk_Click;
            ChosenChk.Click += ChosenChk_Click;
            return view;
        }

        void ChosenChk_Click(object sender, EventArgs e)
        {
            var chkChosen = sender as CheckBox;
            ClassRoom classRoom = ClassRoomManager.GetClassRoomByServerId((int)chkChosen.Tag);
            // If no classroom has that server id, a toast reports the failure. Nothing is saved,
            // but the checkbox still shows the state the user clicked.
            if (classRoom != null)
            {
                classRoom.Chosen = chkChosen.Checked;
                ClassRoomManager.SaveClassRoom(classRoom);

            }
            else
            {
                Toast.MakeText(context, Resource.String.ChoseClassFaild, ToastLength.Short).Show();
            }
        }


    }
}
