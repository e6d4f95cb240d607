// Part of the server stand-in (see ../server.js): the licence check of Rain courseware, which the
// lesson and the courseware upload both make. Nothing is bought here: every check is refused.
'use strict';

module.exports = (ctx) => {
  // Definations.Constants.API_RAIN_COURSEWARE_VERIFY: the check answers, and refuses.
  ctx.api['POST /api/courseware/verify'] = (req, body) => {
    ctx.log(`courseware ${body.courseid} refused to user ${body.user_id}`);
    return ctx.ok({ Denied: true, courseid: body.courseid });
  };
};
