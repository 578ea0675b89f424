/*
 * Supplies homework rows to an Android list for a single classroom. The constructor and update
 * both load that classroom's full homework list from HomeWorkManager. GetView fills a reused or
 * newly inflated HomeworkRow with the item's Program, Duty and Tag text. Item ids are just
 * positions, so an id names whatever homework sits at that index after the latest load.
 */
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
    public class HomeworkListAdapter : BaseAdapter<Homework>
    {
        protected Activity context;
        protected IList<Homework> homeworks = new List<Homework>();

        public HomeworkListAdapter(Android.Support.V4.App.Fragment context, int classRoomId)
        {
            // Only the fragment's Activity is kept, for its LayoutInflater. The fragment must
            // therefore be attached when the adapter is built.
            this.context = context.Activity;
            homeworks = HomeWorkManager.GetHomeworks(classRoomId);
        }
        /// <summary>
        /// Replaces the list for the given classroom id but does not redraw anything. The caller
        /// has to call NotifyDataSetChanged afterwards.
        /// </summary>
        public void update(int classRoomId)
        {
            homeworks = HomeWorkManager.GetHomeworks(classRoomId);
        }
        public override Homework this[int position]
        {
            get { return homeworks[position]; }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return homeworks.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var homework = homeworks[position];
            View view;
            // With no row to reuse, a new one is inflated. Otherwise the old row's three text
            // fields are overwritten below, so no stale text remains.
            if (convertView == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.HomeworkRow, null);
            }
            else
            {
                view = convertView;
            }

            view.FindViewById<TextView>(Resource.Id.homeworkProgram).Text = homework.Program;
            view.FindViewById<TextView>(Resource.Id.homeworkDuty).Text = homework.Duty;
            view.FindViewById<TextView>(Resource.Id.homeworkDate).Text = homework.Tag;
            return view;
        }
    }
}
