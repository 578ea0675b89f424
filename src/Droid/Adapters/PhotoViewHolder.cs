/*
 * Caches a card's image and caption views for a RecyclerView and makes the card long-clickable.
 * ItemView_LongClick, once subscribed to a view's LongClick, vibrates the device briefly and shows
 * a popup menu inflated from picture_menu, anchored to that view.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using FFImageLoading;
using Android.App;

namespace MelvoRo.Droid.Adapters
{
    public class PhotoViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; private set; }
        public TextView Caption { get; private set; }


        public PhotoViewHolder(View itemView, Action<int> listener)
            : base(itemView)
        {
            // Locate and cache view references:
            Image = itemView.FindViewById<ImageView>(Resource.Id.cardImage);
            Caption = itemView.FindViewById<TextView>(Resource.Id.cardTag);
            // The constructor subscribes no long-press handler, so ItemView_LongClick runs only
            // after it is attached to the view's LongClick.
            itemView.LongClickable = true;
        }

        public void ItemView_LongClick(object sender, View.LongClickEventArgs e)
        {
            var view = (View)sender;
            Vibrator myVib = (Vibrator)view.Context.GetSystemService(Android.Content.Context.VibratorService);
            // Vibrates for 100 milliseconds as feedback that the long press registered.
            myVib.Vibrate(100);

            PopupMenu menu = new PopupMenu(view.Context, view, GravityFlags.NoGravity, 2130772058, 2131362164);
            menu.Inflate(Resource.Menu.picture_menu);
            menu.Show();

        }
    }
}
